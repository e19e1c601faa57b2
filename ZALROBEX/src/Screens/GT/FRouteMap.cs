/*
 * An Android screen that shows the checkpoints of one route as markers on a Google map and lets
 * the user step through them one at a time. OnCreate loads the route data and requests the map.
 * The map arrives asynchronously in OnMapReady, which sets the map type and adds the markers. The
 * first camera placement runs once, from OnGlobalLayout or OnMapReady, whichever finds both a
 * ready map and a laid-out view, guarded by loadCP. The arrow buttons, the context menu and ShowCP
 * share sectionIndex, a position in CPList where -1 means the whole-route view.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content.PM;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using Android.Content;
using Android.Views;
using ZALROBEX.Screens.Shared;
using ZALROBEX.Core.DM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Locations;
using Android.Runtime;
using Android.Graphics;
using ZALROBEX.Core.DAL;

namespace ZALROBEX.Screens.GT
{
    [Activity]
    public class FRouteMap : BaseEditActivity, IOnMapReadyCallback
    {
        private Button sectionButton;
        private Button leftButton;
        private Button rightButton;
        private RelativeLayout rootView;
        private MapFragment mapFragment;
        private GoogleMap map;
        /// <summary>
        /// Loaded once in OnCreate. Positions in its CPList are the keys used by markers,
        /// sectionIndex and the context menu item ids.
        /// </summary>
        private CPsForOneRoute cpsForOneRoute;
        /// <summary>
        /// Built only when more than one checkpoint has a usable position and stays null otherwise,
        /// so ShowCP(-1) falls back to a single checkpoint or the device location.
        /// </summary>
        private LatLngBounds latLngBounds;

        /// <summary>
        /// Keyed by CPList index and holds entries only for checkpoints with usable positions, so
        /// lookups for other indexes find nothing.
        /// </summary>
        private Dictionary<int, Marker> markers;
        /// <summary>
        /// After AddMarkersToMap, this is the last CPList index with a usable position, or -1 if
        /// there is none.
        /// </summary>
        private int currentIndex = -1;
        /// <summary>
        /// The EnableButton checks keep the arrow buttons inside -1 to CPList.Count - 1, where -1
        /// is the whole-route view.
        /// </summary>
        private int sectionIndex;
        /// <summary>
        /// Holds one of the map-type menu item ids, which SetMapType maps to a GoogleMap type.
        /// </summary>
        private int mapType;
        /// <summary>
        /// Set once the initial camera placement has run, so later layout passes do not move the
        /// camera back.
        /// </summary>
        private bool loadCP = false;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Each extra falls back to -1 when the caller did not supply it.
            int routeID = Intent.GetIntExtra("RouteID", -1);
            int routeType = Intent.GetIntExtra("RouteType", -1);
            long routeCheckPointID = Intent.GetLongExtra("RouteCheckPointID", -1);
            mapType = Intent.GetIntExtra("MapType", Resource.Id.FMM_BtnStandard);

            // Must be loaded before SetTitle and the menu and marker code, which all read it.
            cpsForOneRoute = GTManager.GetRouteCPsForMap(routeID, routeType, routeCheckPointID);

            if (ServerSettings.DisableScreenShot)
            {
                // The Secure window flag keeps this screen out of screenshots and non-secure
                // displays.
                Window.SetFlags(WindowManagerFlags.Secure, WindowManagerFlags.Secure);
            }

            SetContentView(Resource.Layout.F_Route_Map);

            // Reuses a fragment already in the layout and creates and adds one only if none is
            // found. SetupMap needs mapFragment to be non-null.
            mapFragment = FragmentManager.FindFragmentById(Resource.Id.FRM_Map) as MapFragment;
            if (mapFragment == null)
            {
                mapFragment = MapFragment.NewInstance();
                var fragmentTransaction = FragmentManager.BeginTransaction();
                fragmentTransaction.Add(Resource.Id.FRM_Map, mapFragment);
                fragmentTransaction.Commit();
            }

            rootView = FindViewById<RelativeLayout>(Resource.Id.FRM_RootView);
            sectionButton = FindViewById<Button>(Resource.Id.FRM_BtnSection);
            leftButton = FindViewById<Button>(Resource.Id.FRM_BtnLeft);
            rightButton = FindViewById<Button>(Resource.Id.FRM_BtnRight);

            SetTitle(cpsForOneRoute.RouteName);

            // The context menu lists the whole-route view and every checkpoint by name.
            RegisterForContextMenu(sectionButton);

            // Only starts the asynchronous map request. Markers and camera setup wait for
            // OnMapReady.
            SetupMap();


            sectionButton.Click += (sender, args) => {
                OpenContextMenu(sectionButton);
            };

            leftButton.Click += (sender, args) => {
                // Stepping left from index 0 reaches -1, which ShowCP treats as the whole-route
                // view.
                this.sectionIndex--;
                ShowCP(sectionIndex, false);
            };

            rightButton.Click += (sender, args) => {
                this.sectionIndex++;
                ShowCP(sectionIndex, false);
            };
        }

        public override bool ShowHelpButton
        {
            get { return false; }
        }

        public override bool ShowSaveButton
        {
            get { return false; }
        }

        public override View LayoutView
        {
            get { return rootView; }
        }
        public override bool SplitActionBar { get { return false; } }
        public override bool AllowEventManager { get { return true; } }

        protected override void OnResume()
        {
            base.OnResume();
            // SetupMap does nothing once map is set. The location layer is turned on here and off
            // in OnPause, so it is only active while the screen is visible.
            SetupMap();
            if (map != null)
                map.MyLocationEnabled = true;
        }
        protected override void OnPause()
        {
            base.OnPause();
            if (map != null)
                map.MyLocationEnabled = false;
        }
        public override void OnGlobalLayout()
        {
            base.OnGlobalLayout();
            // Needs a map, because before OnMapReady there are no markers or bounds to show.
            if (!loadCP && map != null)
            {
                // Frames the whole route first. ShowDefaultCP may then move the camera to the
                // route's default checkpoint.
                ShowCP(-1, true);
                ShowDefaultCP();
                loadCP = true;
            }
        }
        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            // Item id -1 selects the whole-route view. Its order of 1 puts it above the
            // checkpoints, whose order values start at 3.
            menu.Add(0, -1, 1, Resources.GetString(Resource.String.FRM_RouteMapCaption) ?? "");
            int i = 3;
            if (this.cpsForOneRoute != null)
            {
                for (var j = 0; j < cpsForOneRoute.CPList.Count; j++)
                {
                    // The item id equals the CPList index, so OnContextItemSelected can pass it
                    // straight to ShowCP.
                    menu.Add(0, j, i++, cpsForOneRoute.CPList[j].CPName);
                }
            }
        }
        public override bool OnContextItemSelected(IMenuItem item)
        {
            // The item id is -1 or a CPList index, matching what ShowCP expects.
            ShowCP(item.ItemId, false);
            return base.OnContextItemSelected(item);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.FRouteMap, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (map != null)
            {
                // The selected options item id is used as the map type. Ids that SetMapType does
                // not match leave the map unchanged.
                mapType = item.ItemId;
                Intent.PutExtra("MapType", mapType);
                SetMapType();
            }
            return base.OnOptionsItemSelected(item);
        }
        private void SetupMap()
        {
            if (map == null)
            {
                // The map is delivered later to OnMapReady, which does the type and marker setup.
                mapFragment.GetMapAsync(this);
                if (map != null)
                {
                    SetMapType();
                    AddMarkersToMap();
                }
            }
        }

        private void SetMapType()
        {
            switch (mapType)
            {
                case Resource.Id.FMM_BtnHybrid:
                    map.MapType = GoogleMap.MapTypeHybrid;
                    break;
                case Resource.Id.FMM_BtnSat:
                    map.MapType = GoogleMap.MapTypeSatellite;
                    break;
                case Resource.Id.FMM_BtnStandard:
                    map.MapType = GoogleMap.MapTypeNormal;
                    break;
            }
        }

        private void AddMarkersToMap()
        {
            // The device's last known location is added to the bounds, so the whole-route view
            // frames the user as well as the checkpoints.
            var builder = new LatLngBounds.Builder();

            var myPosition = GetMyLocation();
            if (myPosition != null)
            {
                builder.Include(myPosition);
            }

            int count = 0;
            LatLng cpPos = null;
            // Reset so the value reflects only this pass. After the loop it holds the last usable
            // index.
            currentIndex = -1;

            for (int i = 0; i < cpsForOneRoute.CPList.Count; i++)
            {
                CP cp = cpsForOneRoute.CPList[i];
                // A latitude or longitude of exactly 0.0 or 1000.0 means the checkpoint has no
                // usable position. The checks in ShowCP(int) and GetLatLngByIndex use the same
                // rule and must stay in step with this one.
                if (cp.CPLat != 0.0 && cp.CPLng != 0.0 && cp.CPLat != 1000.0 && cp.CPLng != 1000.0)
                {
                    count++;
                    currentIndex = i;
                    cpPos = new LatLng(cp.CPLat, cp.CPLng);
                    builder.Include(cpPos);
                    var markeroption = new MarkerOptions()
                        .SetPosition(cpPos)
                        .SetSnippet(cp.CPLocation + " " + cp.CPScheduledDT + " " + cp.CPStatus.ToString())
                        .SetTitle(cp.CPName);
                    // Marker colours are hue angles in degrees. Unlisted statuses use the same
                    // colour as Inited.
                    switch (cp.CPStatus)
                    {
                        case enumCheckPointStatus.Arrived:
                            markeroption.InvokeIcon(BitmapDescriptorFactory.DefaultMarker(180f));
                            break;
                        case enumCheckPointStatus.Leaved:
                            markeroption.InvokeIcon(BitmapDescriptorFactory.DefaultMarker(60f));
                            break;
                        case enumCheckPointStatus.Arriving:
                            markeroption.InvokeIcon(BitmapDescriptorFactory.DefaultMarker(120f));
                            break;
                        case enumCheckPointStatus.Inited:
                            markeroption.InvokeIcon(BitmapDescriptorFactory.DefaultMarker(240f));
                            break;
                        case enumCheckPointStatus.Missed:
                            markeroption.InvokeIcon(BitmapDescriptorFactory.DefaultMarker(330f));
                            break;
                        default:
                            markeroption.InvokeIcon(BitmapDescriptorFactory.DefaultMarker(240f));
                            break;
                    }

                    var marker = map.AddMarker(markeroption);

                    if (markers == null)
                        markers = new Dictionary<int, Marker>();

                    // Reusing an index replaces the stored marker, so each CPList index maps to at
                    // most one entry.
                    if (markers.ContainsKey(i))
                        markers[i] = marker;
                    else
                        markers.Add(i, marker);
                }
            }
            // Example: if only one checkpoint is usable, count is 1, so no bounds are built and
            // currentIndex points at that checkpoint. ShowCP(-1, true) then centres on it at zoom
            // 15.
            if (count > 1)
                latLngBounds = builder.Build();
            else if (count == 0)
                currentIndex = -1;

        }

        /// <summary>
        /// A value of -1 shows the whole route. Any other value is stored as sectionIndex and
        /// handed to ShowCP(int). autoZoom only affects the -1 path.
        /// </summary>
        private void ShowCP(int itemId, bool autoZoom = false)
        {
            if (map == null)
                return;
            if (itemId == -1)
            {
                this.sectionButton.Text = Resources.GetString(Resource.String.FRM_RouteMapCaption) ?? "";
                this.sectionIndex = -1;
                if (latLngBounds != null)
                {
                    // Fits all included points with 100 pixels of padding.
                    map.MoveCamera(CameraUpdateFactory.NewLatLngBounds(latLngBounds, 100));
                }
                else if (currentIndex != -1)
                {
                    LatLng cpLocation = GetLatLngByIndex(currentIndex);
                    if (cpLocation != null)
                        MoveCamera(cpLocation, autoZoom);
                    ShowInfoWin(currentIndex);
                }
                else
                {
                    LatLng myLastLocation = GetMyLocation();
                    if (myLastLocation != null)
                        MoveCamera(myLastLocation, autoZoom);
                }
            }
            else
            {
                this.sectionIndex = itemId;
                // With a single int argument, overload resolution picks ShowCP(int) over this
                // method, because this method would need its optional parameter omitted.
                ShowCP(itemId);
            }
            // Runs after sectionIndex is updated, so the arrow states match the new position.
            EnableButton();
        }
        /// <summary>
        /// Keeps the current zoom. A checkpoint without a usable position still shows its name on
        /// the section button, but the camera does not move and a toast is shown instead. This
        /// method does not change sectionIndex or the arrow buttons.
        /// </summary>
        private void ShowCP(int index)
        {
            if (cpsForOneRoute != null)
            {
                // An index beyond the list is ignored.
                if (cpsForOneRoute.CPList.Count > index)
                {
                    CP cp = cpsForOneRoute.CPList[index];
                    this.sectionButton.Text = cp.CPName;
                    if (cp.CPLat != 0.0 && cp.CPLng != 0.0 && cp.CPLat != 1000.0 && cp.CPLng != 1000.0)
                    {
                        map.MoveCamera(CameraUpdateFactory.NewLatLng(new LatLng(cp.CPLat, cp.CPLng)));

                        ShowInfoWin(index);
                    }
                    else
                        Toast.MakeText(this, string.Format(Resources.GetString(Resource.String.FRM_NoLocation), cp.CPName), ToastLength.Short).Show();
                }
            }
        }
        private void ShowDefaultCP()
        {
            if (map != null && cpsForOneRoute != null && cpsForOneRoute.DefaultCP != null)
            {
                // IndexOf matches DefaultCP by CP's Equals.
                int index = cpsForOneRoute.CPList.IndexOf(cpsForOneRoute.DefaultCP);
                ShowCP(index);
            }
        }
        /// <summary>
        /// Example with 3 checkpoints: at -1 left is disabled and right is enabled; at 2 left is
        /// enabled and right is disabled.
        /// </summary>
        private void EnableButton()
        {
            if (this.sectionIndex > -1)
            {
                this.leftButton.Enabled = true;
                this.leftButton.SetBackgroundResource(Resource.Drawable.LeftBtnEnabled);
            }
            else
            {
                this.leftButton.Enabled = false;
                this.leftButton.SetBackgroundResource(Resource.Drawable.LeftBtnDisabled);
            }
            if (this.cpsForOneRoute != null && this.sectionIndex < this.cpsForOneRoute.CPList.Count - 1)
            {
                this.rightButton.Enabled = true;
                this.rightButton.SetBackgroundResource(Resource.Drawable.RightBtnEnabled);
            }
            else
            {
                this.rightButton.Enabled = false;
                this.rightButton.SetBackgroundResource(Resource.Drawable.RightBtnDisabled);
            }
        }
        /// <summary>
        /// Zoom level 15 is applied only on the initial whole-route placement. Other moves keep the
        /// user's zoom.
        /// </summary>
        private void MoveCamera(LatLng latLng, bool autoZoom)
        {
            if (autoZoom)
                map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(latLng, 15));
            else
                map.MoveCamera(CameraUpdateFactory.NewLatLng(latLng));
        }
        /// <summary>
        /// Uses the same no-position rule as AddMarkersToMap and returns null for checkpoints that
        /// fail it.
        /// </summary>
        private LatLng GetLatLngByIndex(int index)
        {
            CP cp = cpsForOneRoute.CPList[index];
            if (cp.CPLat == 0.0 || cp.CPLng == 0.0 || cp.CPLat == 1000.0 || cp.CPLng == 1000.0)
                return null;

            return new LatLng(cp.CPLat, cp.CPLng);
        }
        /// <summary>
        /// Does nothing for indexes that have no marker, such as checkpoints without a position.
        /// </summary>
        private void ShowInfoWin(int index)
        {
            if (markers != null)
            {
                if (markers.ContainsKey(index))
                    markers[index].ShowInfoWindow();
            }
        }

        /// <summary>
        /// Returns the last known fix from the first enabled provider that has one. Any exception
        /// is logged, and the method returns null as it does when no provider has a fix.
        /// </summary>
        private LatLng GetMyLocation()
        {
            try
            {
                LocationManager locationManager = (LocationManager)GetSystemService(Context.LocationService);
                Criteria criteria = new Criteria();
                IList<string> enableProviders = locationManager.GetProviders(true);
                foreach (string provider in enableProviders)
                {
                    Location location = locationManager.GetLastKnownLocation(provider);
                    if (location != null)
                        return new LatLng(location.Latitude, location.Longitude);
                }

            }
            catch (Exception ex)
            {
                LogDebug("Error in FRouteMap.GetMyLocation");
                LogDebug(ex.ToString());
            }
            return null;
        }

        /// <summary>
        /// Runs after GetMapAsync and does the setup that needs a live map, in this order: UI
        /// settings, map type, then markers.
        /// </summary>
        public void OnMapReady(GoogleMap googleMap)
        {
            map = googleMap;

            if (map != null)
            {
                InitializeUiSettingsOnMap();
                SetMapType();
                AddMarkersToMap();
                // The first layout may have happened before the map was ready.
                if (!loadCP && mapFragment.View != null && mapFragment.View.Width > 0 && mapFragment.View.Height > 0)
                {
                    // Same first-placement steps as OnGlobalLayout. loadCP ensures only one of the
                    // two paths runs them.
                    ShowCP(-1, true);
                    ShowDefaultCP();
                    loadCP = true;
                }
            }
        }
        /// <summary>
        /// Enables the location button, compass and zoom controls, and turns the location layer on
        /// before OnResume next sets it.
        /// </summary>
        void InitializeUiSettingsOnMap()
        {
            map.UiSettings.MyLocationButtonEnabled = true;
            map.UiSettings.CompassEnabled = true;
            map.UiSettings.ZoomControlsEnabled = true;
            map.MyLocationEnabled = true;
        }
    }

}
