/*
 * Holds the name and the numeric identifiers of one asset entry as plain get/set properties that
 * store and return values without any checks. A separate event-args type carries a single selected
 * asset id for event handlers.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Java.Text;
using Resco.Controls.CommonControls;
using Resco.Controls.OutlookControls;
using ZALROBEX.Adapters;
using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using ZALROBEX.Core.DAL;
using ZALROBEX.Screens.Shared;
using Location = ZALROBEX.Core.DM.Location;
using Color = Android.Graphics.Color;

namespace ZALROBEX.Screens.Asset
{
    public class AssetSource
    {
        private string _name;
        private long _entityId;
        private long _assetid;
        private long _entityOriginId;
        private int _sctnId;
        
        public string Name
        {
            get 
            {
                return _name;
            }
            set
            {
                _name = value;
            }

        }

        public long EntityId
        {
            get
            {
                return _entityId;
            }
            set
            {
                _entityId = value;
            }

        }

        public long AssetId
        {
            get
            {
                return _assetid;
            }
            set
            {
                _assetid = value;
            }

        }

        public long EntityOriginId
        {
            get
            {
                return _entityOriginId;
            }
            set
            {
                _entityOriginId = value;
            }

        }
        /// <summary>
        /// Unlike the other identifiers, the section id is stored as an int, not a long.
        /// </summary>
        public int Sectionid
        {
            get
            {
                return _sctnId;
            }
            set
            {
                _sctnId = value;
            }

        }
    }

    /// <summary>
    /// Carries the chosen asset id as a public field rather than a property, so handlers read and
    /// write it directly.
    /// </summary>
    public class AssetEventArgs : EventArgs
    {
        public long selectedAssetId;
    }
}
