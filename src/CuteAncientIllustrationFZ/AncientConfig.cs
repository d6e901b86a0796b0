/*
 * Holds one boolean switch per ancient id, each defaulting to true, with the same keys the default
 * config file writes.
 */
namespace CuteAncientIllustrationFZ;

internal class AncientConfig
{
    public bool darv { get; set; } = true;
    public bool neow { get; set; } = true;
    public bool nonupeipe { get; set; } = true;
    public bool orobas { get; set; } = true;
    public bool pael { get; set; } = true;
    public bool tanx { get; set; } = true;
    public bool tezcatara { get; set; } = true;
    public bool vakuu { get; set; } = true;

}
