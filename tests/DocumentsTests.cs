using System.Linq;
using Xunit;

namespace IxdaRex.Tests
{
    /// <summary>
    /// The HTML screens load their pages and style sheets from the program's embedded files.
    /// </summary>
    public class DocumentsTests
    {
        [Fact]
        public void ScreensFindTheirEmbeddedFilesByPathOrFolder()
        {
            string css = ScreenResources.Resources.GetString("/WPF/StyleSheets/wpf-meta-master.css", true);

            Assert.Contains("display: block", css);
            Assert.Equal(css, ScreenResources.Resources.GetString("stylesheets.WPF-META-MASTER.css", true));
            Assert.Null(ScreenResources.Resources.GetString("stylesheets.WPF-META-MASTER.css", false));
            Assert.Null(ScreenResources.Resources.GetBytes("no-such-page.htm", true));
            string entry = ScreenResources.Resources.GetResourceEntries("WPF/StyleSheets").Single(name => name.EndsWith("wpf-meta-master.css"));
            Assert.Equal(css, ScreenResources.Resources.GetString(entry, false));
        }
    }
}
