// Stand-in for Report Viewer's renderer (Microsoft.Reporting.WinForms), which no registry serves
// here: only what SelfPrintClient calls. It reads the parameters and the dataset of an embedded
// RDLC definition and renders one EMF page of plain text lines, not the report's layout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Linq;

namespace Microsoft.Reporting.WinForms
{
    public delegate Stream CreateStreamCallback(string name, string extension, Encoding encoding, string mimeType, bool willSeek);

    public class Warning
    {
    }

    public class ReportDataSource
    {
        public string Name { get; set; }

        public object Value { get; set; }
    }

    public class ReportParameter
    {
        public ReportParameter(string name, string value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; private set; }

        public string Value { get; private set; }
    }

    public class LocalReport
    {
        private string reportEmbeddedResource;
        private Assembly resourceAssembly;
        private XDocument definition;
        private readonly Dictionary<string, string> parameterValues = new Dictionary<string, string>();

        public IList<ReportDataSource> DataSources { get; } = new List<ReportDataSource>();

        /// <summary>
        /// The name of the definition among the embedded resources of the assembly that sets it.
        /// </summary>
        public string ReportEmbeddedResource
        {
            get { return reportEmbeddedResource; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                reportEmbeddedResource = value;
                resourceAssembly = Assembly.GetCallingAssembly();
                definition = null;
            }
        }

        private XDocument Definition
        {
            get
            {
                if (definition == null)
                {
                    Stream stream = reportEmbeddedResource == null ? null : resourceAssembly.GetManifestResourceStream(reportEmbeddedResource);
                    if (stream == null)
                        throw new InvalidOperationException(string.Format("The report definition '{0}' is not an embedded resource.", reportEmbeddedResource));
                    using (stream)
                        definition = XDocument.Load(stream);
                }
                return definition;
            }
        }

        private IEnumerable<XElement> Elements(string localName)
        {
            return Definition.Descendants().Where(e => e.Name.LocalName == localName);
        }

        private static string Child(XElement element, string localName)
        {
            return element.Elements().Where(e => e.Name.LocalName == localName).Select(e => e.Value).FirstOrDefault();
        }

        public void SetParameters(ReportParameter parameter)
        {
            if (!Elements("ReportParameter").Any(e => (string)e.Attribute("Name") == parameter.Name))
                throw new ArgumentException(string.Format("The report parameter '{0}' is not declared in the report definition.", parameter.Name));
            parameterValues[parameter.Name] = parameter.Value;
        }

        /// <summary>
        /// Writes one EMF page through createStream: a line "name: value" for each declared
        /// parameter, then a line for each row of the definition's dataset with its fields' values.
        /// </summary>
        public void Render(string format, string deviceInfo, CreateStreamCallback createStream, out Warning[] warnings)
        {
            // This stub ignores format and deviceInfo and always writes a single EMF page. The
            // Report Viewer renders the format asked for, at the page size and margins that
            // deviceInfo gives, and writes one stream per page.
            List<string> lines = new List<string>();
            foreach (XElement parameter in Elements("ReportParameter"))
            {
                string name = (string)parameter.Attribute("Name");
                string value;
                parameterValues.TryGetValue(name, out value);
                lines.Add(name + ": " + value);
            }

            XElement dataSet = Elements("DataSet").First();
            List<string> fields = dataSet.Descendants().Where(e => e.Name.LocalName == "Field").Select(f => Child(f, "DataField")).ToList();
            ReportDataSource source = DataSources.FirstOrDefault(d => d.Name == (string)dataSet.Attribute("Name"));
            // Here, a dataset with no matching data source just gives no rows. The Report Viewer
            // instead fails the render when a data source hasn't been supplied.
            if (source != null && source.Value is IEnumerable)
            {
                foreach (object row in (IEnumerable)source.Value)
                {
                    PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(row);
                    lines.Add(string.Join(" | ", fields.Select(f => Convert.ToString(properties[f]?.GetValue(row)))));
                }
            }

            string reportName = Path.GetFileNameWithoutExtension(reportEmbeddedResource);
            reportName = reportName.Substring(reportName.LastIndexOf('.') + 1);
            Stream stream = createStream(reportName, "emf", Encoding.Unicode, "image/x-emf", true);
            byte[] page = EmfPage.Write(lines);
            stream.Write(page, 0, page.Length);
            // This stub always gives an empty warnings array.
            warnings = new Warning[0];
        }
    }
}
