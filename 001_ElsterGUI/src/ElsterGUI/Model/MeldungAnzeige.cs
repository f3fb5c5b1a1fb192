/*
 * Plain grid row with no change notification, so edits appear only after the grid refreshes.
 */
namespace ElsterGUI.Model
{
    public class MeldungAnzeige
    {
        public string Mitarbeiter { get; set; }
        public string Personalnummer { get; set; }
        public string status { get; set; }
        public bool selected { get; set; }
        public string tooltip { get; set; }
    }
}
