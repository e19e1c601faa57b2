/*
 * Callback through which a scanner hands over a scanned code string.
 */
namespace ZALROBEX.AL.Scanner
{
	public interface IScanListener
	{
		void OnScan(string code);
	}
}
