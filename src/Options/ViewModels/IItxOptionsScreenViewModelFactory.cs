namespace Itx2DevicePlugin.Options.ViewModels
{
    /// <summary>
    /// Defines the options factory the device plugin under
    /// options (mainform/devices).
    /// </summary>
    public interface IItxOptionsScreenViewModelFactory
    {
        /// <summary>
        /// Create an IItxOptionsScreenViewModel.
        /// </summary>
        /// <returns>An object of type IItxOptionsScreenViewModel.</returns>
        IItxOptionsScreenViewModel Create();
    }
}
