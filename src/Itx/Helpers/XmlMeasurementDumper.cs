/*
 * Writes a measurement command's results to an indented XML file for inspection. Dump creates the
 * file and writes a details section. That section takes the patch count from the command's
 * colorbar header and the number of measured patches. Dump then writes one patch element per
 * measured patch, holding its attributes, spectrum and densities. The wrapped command is only
 * read, so it should already hold results when Dump runs.
 */
using System.Linq;
using System.Xml;
using Itx2DevicePlugin.Itx.Native.Commands;
using Itx2DevicePlugin.Itx.Native.Structs;

namespace Itx2DevicePlugin.Itx.Helpers
{
    internal class XmlMeasurementDumper
    {
        /// <summary>
        /// Command whose colorbar header and measured patches are read each time Dump runs; nothing
        /// here changes it.
        /// </summary>
        readonly MeasurementCommand mc;

        public XmlMeasurementDumper(MeasurementCommand mc)
        {
            this.mc = mc;
        }

        public void Dump(string filename)
        {
            var xmlWriterSettings = new XmlWriterSettings { Indent = true };
            // XmlWriter.Create overwrites an existing file at that path, and the using block
            // disposes the writer even if writing throws partway through.
            using (var xml = XmlWriter.Create(filename, xmlWriterSettings))
            {
                xml.WriteStartDocument();
                xml.WriteStartElement("measurement");

                dumpDetails(xml);

                xml.WriteStartElement("patches");
                // Patches are written in MeasuredPatches order; an empty list still produces an
                // empty patches element.
                foreach (TRecognizedPatchV2 patch in mc.MeasuredPatches)
                    dumpPatch(xml, patch);
                xml.WriteEndElement();

                // Closes the measurement root; every WriteStartElement must be matched by an end,
                // or the document is malformed.
                xml.WriteEndElement();
                xml.WriteEndDocument();
                xml.Close();
            }
        }

        void dumpDetails(XmlWriter xml)
        {
            xml.WriteStartElement("details");

            xml.WriteStartElement("numPatches");
            // numPatches is the count set in the colorbar header, while numMeasuredPatches is how
            // many patches came back, so the two can differ, for example 1 and 0.
            xml.WriteString(mc.ColorbarHeader.uiNumPatches.ToString());
            xml.WriteEndElement();

            xml.WriteStartElement("numMeasuredPatches");
            xml.WriteString(mc.MeasuredPatches.Count.ToString());
            xml.WriteEndElement();

            xml.WriteEndElement();
        }

        static void dumpPatch(XmlWriter xml, TRecognizedPatchV2 p)
        {
            xml.WriteStartElement("patch");

            xml.WriteStartAttribute("index");
            // Attribute values come from ToString, so the enum and bool attributes appear as
            // names, for example PATCH_SOLID and True.
            xml.WriteString(p.uiPatchIndex.ToString());
            xml.WriteEndAttribute();

            xml.WriteStartAttribute("PATCH_TYPE");
            xml.WriteString(p.ePatchType.ToString());
            xml.WriteEndAttribute();

            xml.WriteStartAttribute("enabled");
            xml.WriteString(p.bEnabled.ToString());
            xml.WriteEndAttribute();

            xml.WriteStartAttribute("valid");
            xml.WriteString(p.bValid.ToString());
            xml.WriteEndAttribute();

            xml.WriteStartElement("spectrum");
            // Reflectances joined with comma and space, for example "1.7, 1.72, 1.71"; doubles
            // format with the current culture, so on some systems the decimal mark is a comma.
            var spectrum = string.Join(", ", p.dM0Refls.Select(val => val.ToString()).ToArray());
            xml.WriteString(spectrum);
            xml.WriteEndElement();

            xml.WriteStartElement("densities");

            // One child element per density channel, written in the field order of DensityStruct.
            xml.WriteStartElement("v");
            xml.WriteString(p.tM0Density.v.ToString());
            xml.WriteEndElement();

            xml.WriteStartElement("c");
            xml.WriteString(p.tM0Density.c.ToString());
            xml.WriteEndElement();

            xml.WriteStartElement("m");
            xml.WriteString(p.tM0Density.m.ToString());
            xml.WriteEndElement();

            xml.WriteStartElement("y");
            xml.WriteString(p.tM0Density.y.ToString());
            xml.WriteEndElement();

            xml.WriteStartElement("r");
            xml.WriteString(p.tM0Density.r.ToString());
            xml.WriteEndElement();

            xml.WriteStartElement("g");
            xml.WriteString(p.tM0Density.g.ToString());
            xml.WriteEndElement();

            xml.WriteStartElement("b");
            xml.WriteString(p.tM0Density.b.ToString());
            xml.WriteEndElement();

            xml.WriteStartElement("h1");
            xml.WriteString(p.tM0Density.h1.ToString());
            xml.WriteEndElement();

            xml.WriteStartElement("h2");
            xml.WriteString(p.tM0Density.h2.ToString());
            xml.WriteEndElement();

            xml.WriteEndElement();

            xml.WriteEndElement();
        }
    }
}
