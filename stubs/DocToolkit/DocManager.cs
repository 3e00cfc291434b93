// Stand-in for DocToolkit's document manager, written for this project.
// Only the dirty flag that the drawing area sets is provided.
namespace DocToolkit
{
    public class DocManager
    {
        public bool Dirty { get; set; }
    }
}
