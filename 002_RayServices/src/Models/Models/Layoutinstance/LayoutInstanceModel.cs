namespace Ray.Models.Models.Layoutinstance
{
    public class LayoutInstanceModel
    {
        /// <summary>
        /// Comma-separated news ids in the editor's order, e.g. "7,3,9".
        /// </summary>
        public string AssetIds { get; set; }
    }
}
