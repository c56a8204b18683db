using System.IO;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.UI;
using Xunit;

namespace Talnelia.Tests.Renumbering
{
    public class ManifestTests
    {
        [Fact]
        public void The_shipped_manifest_loads_the_add_ins_application_from_its_assembly()
        {
            var type = typeof(RenumberingTool.Application);
            var file = new System.Uri(type.Assembly.CodeBase).LocalPath; // where it was built, not xunit's shadow copy
            var folder = Path.GetDirectoryName(file);
            // The manifest must sit beside the built assembly and hold exactly one AddIn element,
            // because Single throws otherwise.
            var addIn = XDocument.Load(Path.Combine(folder, "RenumberingTool.addin")).Root.Elements("AddIn").Single();

            Assert.Equal("Application", (string)addIn.Attribute("Type"));
            Assert.Equal(type.FullName, (string)addIn.Element("FullClassName"));
            Assert.Contains(typeof(IExternalApplication), type.GetInterfaces());
            // Only the bare file name is compared, so the manifest must not hold a path.
            Assert.Equal(Path.GetFileName(file), (string)addIn.Element("Assembly"));
        }
    }
}
