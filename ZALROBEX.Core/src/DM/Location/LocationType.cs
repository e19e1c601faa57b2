namespace ZALROBEX.Core.DM.Location
{
    /// <summary>
    /// The m_Cat of a location form. A survey is a dispatch form, so it reads the DDy_ tables.
    /// </summary>
    public enum LocationType
    {
        Survey = Constants.Cat_DSP
    }
}
