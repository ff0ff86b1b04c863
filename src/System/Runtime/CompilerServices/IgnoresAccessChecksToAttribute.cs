/*
 * Lets the runtime grant this assembly access to non-public members of named assemblies.
 */
namespace System.Runtime.CompilerServices;

[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
internal sealed class IgnoresAccessChecksToAttribute : Attribute
{
    internal IgnoresAccessChecksToAttribute(String assemblyName) { }
}
