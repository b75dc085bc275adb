/*
 * Options that control how the container handles failed named resolutions, duplicate registrations
 * and unregistered types.
 */
namespace TinyIoC
{
    public enum NamedResolutionFailureActions { AttemptUnnamedResolution, Fail }

    public enum DuplicateImplementationActions { RegisterSingle, RegisterMultiple, Fail }

    public enum UnregisteredResolutionActions { AttemptResolve, Fail, GenericsOnly }
}
