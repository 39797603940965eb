/*
 * Holds one named column setting and whether that setting is switched on.
 */
namespace Dralevik.GradeBook.Droid.AddColumn
{
    public class AddColumnModel
    {
        public string columnSettingName { get; set; }
        public bool isEnabled { get; set; }
        public AddColumnModel()
        {
        }
    }
}
