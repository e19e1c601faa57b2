namespace ZALROBEX.Core.Services
{
    /// <summary>
    /// The m_Cat a screen reads its form types with.
    /// </summary>
    public class ScreenOption
    {
        public const int DISPATCH = Constants.Cat_DSP;
    }
}
