namespace Selrevan.Client.Plat.Entity
{
    /// <summary>
    /// A dictionary item (bound to "eventtype") cached by the main window; num numbers the items from 1.
    /// </summary>
    public class DicItemEntity
    {
        public int num { get; set; }

        public string dicid { get; set; }

        public string itemid { get; set; }

        public string dispmember { get; set; }

        public string datamember { get; set; }

        public int issysdefine { get; set; }

        public int sorter { get; set; }

        public string c1 { get; set; }

        public string c2 { get; set; }

        public string c3 { get; set; }

        public string c4 { get; set; }

        public string c5 { get; set; }
    }
}
