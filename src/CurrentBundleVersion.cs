/// <summary>
/// Version string reported by DeviceUtils and recorded when the app is reviewed.
/// </summary>
public static class CurrentBundleVersion
{
	public static readonly string version = "5.2.1";
};
