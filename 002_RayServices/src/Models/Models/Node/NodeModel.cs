/*
 * Pairs a node id with one flag. It holds plain data and has no behavior.
 */
namespace Ray.Models.Models.Node
{
    public class NodeModel
    {
        public int Id { get; set; }
        public bool IsDiagrammable { get; set; }
    }
}
