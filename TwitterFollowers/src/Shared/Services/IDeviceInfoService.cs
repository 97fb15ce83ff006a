/*
 * Device and app details that the order support e-mail includes.
 */
namespace TwitterFollowers.Shared.Services
{
    public interface IDeviceInfoService
	{
		string DeviceId { get; }
        string PackageName { get; }
        string AppVersion { get; }

        void GotoApp(string packageName = null);
	}
}
