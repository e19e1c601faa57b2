namespace ZALROBEX.Core.DM
{
	/// <summary>
	/// Let form manager to call back view controller (UI level)
	/// </summary>
    public interface IFormDelegate
    {
		/// <summary>
		/// ownerId, sectionId and addNum together identify the entity.
		/// </summary>
		void DeleteEntity(IContext context, long ownerId, int sectionId, int addNum);
    }

	/// <summary>
	/// Handle events from different section, most work could be done from UI
	/// </summary>
    public interface IFormInstDelegate
    {
		/// <summary>
		/// Same key as DeleteEntity: owner, section and addNum.
		/// </summary>
		void Update(IContext context, long ownerId, int sectionId, int addNum);
		void Delete(IContext context, long ownerId, int sectionId, int addNum);
    }
}
