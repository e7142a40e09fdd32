namespace Data
{
    /// <summary>
    /// Settings of the map comments; none is read yet.
    /// </summary>
    public class ConfigComment
    {
    }
}
