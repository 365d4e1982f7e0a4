/*
 * Checks the three error translators: ITXErrors builds one line naming the id and the subclass,
 * each with its number in parentheses; ItxAddinErrors maps only codes 1001 through 1019 and
 * returns null on either side of that range; ItxInstrumentErrors falls back to a fixed unknown key
 * for codes it does not know.
 */
using Itx2DevicePlugin.Itx.Native.Exceptions;
using Xunit;

public class ErrorTranslationTests
{
    [Fact]
    public void TheErrorLineNamesIdAndSubclassAndKeepsTheirNumbers()
    {
        Assert.Equal("Error: ERROR_CONNECTION_DISCONNECTED(14) (Subtype: ERROR_SUBCLASS_NOT_CONNECTED_TO_DEVICE(23))",
            ITXErrors.TranslateErrors(14, 23));
        // An id and a subclass with no name still print their numbers, with the name part left
        // empty.
        Assert.Equal("Error: (99) (Subtype: (99999))", ITXErrors.TranslateErrors(99, 99999));
    }

    [Fact]
    public void OnlyAddinCodes1001To1019AreTranslated()
    {
        Assert.Null(ItxAddinErrors.TranslateError(1000));
        Assert.Equal("XDP.ITX.Errors.ERROR_ADDIN_GENERIC", ItxAddinErrors.TranslateError(1001));
        Assert.Equal("XDP.ITX.Errors.ERROR_CBR_POLARIZED_HEAD_REQUIRED", ItxAddinErrors.TranslateError(1019));
        Assert.Null(ItxAddinErrors.TranslateError(1020));
    }

    [Fact]
    public void AnUnknownInstrumentCodeGetsTheUnknownText()
    {
        Assert.Equal("XDP.ITX.Errors.ITRAX_ERR_COLORBAR_AQUIRE", ItxInstrumentErrors.TranslateError(0x2004));
        Assert.Equal("XDP.ITX.Errors.Unknown", ItxInstrumentErrors.TranslateError(0x2FFF));
    }
}
