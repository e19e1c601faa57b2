namespace ZALROBEX.Core
{
    /// <summary>
    /// The m_Cat of a document, which picks its form tables: the same numbers as
    /// Constants.Cat_* and AssetSections. DropdownItems reads the dispatch (DDy_) tables.
    /// </summary>
    public enum DocumentTypes
    {
        DropdownItems = Constants.Cat_DSP,
        Asset = Constants.Cat_Asset,
        Ticket = Constants.Cat_Ticket,
        Task = Constants.Cat_Task
    }
}
