/*
 * Constant identity values (GUID, name, version, authors, repository link) read by the plugin
 * attribute.
 */
namespace SaveImagePrompt;

public static class PluginMetadata
{
    public const string GUID = "melsatec.SaveImagePrompt";
    public const string NAME = "SaveImagePrompt";
    public const string VERSION = "1.0.1";
    public const string AUTHORS = "melsatec";
    public const string REPOSITORY_URL = "https://github.com/melsatec/SaveImagePrompt";
}
