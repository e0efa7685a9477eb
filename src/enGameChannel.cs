/// <summary>
/// The store channel the build is published on.
/// </summary>
public enum enGameChannel
{
    Official,
}
