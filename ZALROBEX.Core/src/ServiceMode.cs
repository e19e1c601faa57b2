/*
 * Single-bit sync flags, combined with | and tested with &.
 */
namespace ZALROBEX.Core
{
	public class ServiceMode
	{
		public const int SyncDownload = 0x1;
		public const int SyncActivityOnly = 0x2;
		public const int SyncDeviceLog = 0x4;
		public const int SyncLogoutInfo = 0x8;
	}
}
