namespace ZALROBEX.Screens.CPM
{
    /// <summary>
    /// Checkpoint owner types, with the ids of CPManager.GetOwnerTypes: all locations, inspection
    /// (an entity), inventory (an entity row) and chain of custody (evidence).
    /// </summary>
    public enum OwnerType
    {
        None = 0,
        Person = 1,
        Row = 2,
        Shift = 3
    }
}
