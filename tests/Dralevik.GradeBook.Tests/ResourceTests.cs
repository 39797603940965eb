using Dralevik.GradeBook.Droid;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace Dralevik.GradeBook.Tests
{
    /// <summary>
    /// The resources that the code reaches by number or by a second name.
    /// </summary>
    public class ResourceTests
    {
        [Fact]
        public void UIHelperStyleNumbers_AreTheAlertAndListPickerStyles()
        {
            Assert.Equal(2131689482, Resource.Style.AlertDialogTheme);
            Assert.Equal(2131689686, Resource.Style.CatAlert);
        }

        [Theory]
        [InlineData("local_regusername", "myKey")]
        [InlineData("local_selected_schools", "myKey1")]
        public void RegistrationPreferenceKeys_AreTheKeysLoginReads(string saved, string read)
        {
            var strings = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Resources", "values", "strings.xml"))
                .Root.Elements("string").ToDictionary(e => (string)e.Attribute("name"), e => e.Value);

            Assert.Equal(strings[read], strings[saved]);
        }
    }
}
