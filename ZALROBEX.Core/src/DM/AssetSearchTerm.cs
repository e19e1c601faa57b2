/*
 * Carries the criteria for an asset search: a mode, a free-text term, a completion value, a
 * task-type filter and a barcode. Each is a plain get/set property over a private field.
 */
namespace ZALROBEX.Core.DM
{
    public class AssetSearchTerm
    {
        /// <summary>
        /// The backing fields default to 0 and null until set. The properties neither trim nor
        /// range-check what they store, so any validation is left to the code that fills them.
        /// </summary>
        private int _assetMode;
        private string _searchTerm;
        private int _completeTask;
        private int _searchTaskType;
        private string _barcode;

        public int AssetMode
        {
            get
            {
                return _assetMode;
            }
            set
            {
                _assetMode = value;
            }
        }
        public string SearchTerm
        {
            get
            {
                return _searchTerm;
            }
            set
            {
                _searchTerm = value;
            }
        }
        public int CompleteTask
        {
            get
            {
                return _completeTask;
            }
            set
            {
                _completeTask = value;
            }
        }
        public int SearchTaskType
        {
            get
            {
                return _searchTaskType;
            }
            set
            {
                _searchTaskType = value;
            }
        }
        public string Barcode
        {
            get
            {
                return _barcode;
            }
            set
            {
                _barcode = value;
            }
        }
    }
}
