/*
 * Declares two boolean device checks: jailbroken device and running inside an emulator.
 */
namespace ZALROBEX.AL
{
	public interface IHardwareSecurity
	{
        bool IsJailBreaked();

        bool IsInEmulator();
	}
}
