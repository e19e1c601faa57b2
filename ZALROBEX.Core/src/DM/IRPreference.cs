/*
 * Holds two flags that say whether default dates are set: one for the occur date and one for the
 * end date.
 */
namespace ZALROBEX.Core.DM
{
    public class IRPreference
    {
        /// <summary>
        /// Defaults are set here, so a new instance reports true for SetDefaultOccurDate and false
        /// for SetDefaultEndDate until changed.
        /// </summary>
        public IRPreference()
        {
            _setDefaultOccurDate = true;
            _setDefaultEndDate = false;
        }

        private bool _setDefaultOccurDate;
        public bool SetDefaultOccurDate
        {
            get
            {
                return _setDefaultOccurDate;
            }
            set
            {
                _setDefaultOccurDate = value;
            }
        }

        private bool _setDefaultEndDate;
        public bool SetDefaultEndDate
        {
            get
            {
                return _setDefaultEndDate;
            }
            set
            {
                _setDefaultEndDate = value;
            }
        }
    }
}
