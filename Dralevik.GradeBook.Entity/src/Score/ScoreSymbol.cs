/*
 * Describes one grade symbol that a score can use: its id, name, code, shortcut and value, with
 * the value kept as text.
 */
namespace Dralevik.GradeBook.Entity.Score
{
    /// <summary>
    /// Score Symbol
    /// </summary>
    public class ScoreSymbol
    {
        public int SymbolID { get; set; }

        public string SymbolName { get; set; }

        public string SymbolCode { get; set; }

        public string Shortcut { get; set; }
        public string Value { get; set; }
    }
}
