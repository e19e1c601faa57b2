/*
 * Lets the core library open a named asset file as a stream supplied by the host.
 */
using System.IO;

namespace ZALROBEX.Core.Helper
{
	public interface IAssetFile
	{
		Stream OpenAssetFile(string fileName);
	}
}
