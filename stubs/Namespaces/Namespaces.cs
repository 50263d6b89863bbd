// Stand-in for namespaces that src only imports (JsonFx, Stan's Assets event data): src uses nothing
// from them, so each only has to exist; the internal empty placeholder class is what makes the namespace exist.
namespace JsonFx.Json { internal static class Placeholder { } }
namespace SA.Common.Events.Data { internal static class Placeholder { } }
