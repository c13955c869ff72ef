using System.IO;

namespace AlriRex
{
    /// <summary>
    /// A connection file in the connection manager's list; the list shows its name.
    /// </summary>
    internal class VerbindungsEintrag
    {
        public string Filename;
        public string OpenParam { get; set; }

        /// <summary>File name without folder and extension.</summary>
        public string Name { get { return Path.GetFileNameWithoutExtension(Filename); } }

        public VerbindungsEintrag(string Filename, string OpenParam)
        {
            this.Filename = Filename;
            this.OpenParam = OpenParam;
        }

        public override string ToString() { return Name; }
    }
}
