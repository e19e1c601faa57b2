/*
 * Shows a Google map where the user can pin a location, pick a map type and choose a map layer,
 * with the result kept in a MapLocation. The map arrives asynchronously: SetupMap asks the child
 * MapFragment for it, and OnMapReady stores it, loads the location through the overridable
 * GetMapLocation and restores the saved map type. Pinning, unpinning and choosing a layer edit
 * mapLocation and set IsChanged. On pause, UpdateData runs, and OnUpdateData hands mapLocation to
 * the overridable UpdateMapLocation.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using ZALROBEX.Core;
using ZALROBEX.Core.DM;
using System.Collections.Generic;

namespace ZALROBEX.Screens.Shared
{
	public class MapSection : BaseFragment, IOnMapReadyCallback
	{
		private Button pinButton;
		private Button viewButton;
		private Button layerButton;
		private MapFragment mapFragment;
		private GoogleMap map;
		private Marker marker;
		private Dictionary<int, string> layers;
		private bool isCenterSet;
		private MapLocation mapLocation;
		/// <summary>
		/// When false, the pin and layer buttons are disabled as the view is created; the map-type
		/// button stays enabled.
		/// </summary>
		public bool mapEnabled {
			get {
				return _mapEnabled;
			}
			set {
				_mapEnabled = value;
			}
		}

		private bool _mapEnabled = true;

		public MapSection() {
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate (Resource.Layout.MapSection, null);
			// Reuses a map fragment already attached to the child manager; otherwise it creates
			// and commits a new one.
			mapFragment = ChildFragmentManager.FindFragmentById(Resource.Id.mapFragment) as MapFragment;
			if (mapFragment == null)
			{
				mapFragment = MapFragment.NewInstance();
				Android.App.FragmentTransaction fragmentTransaction = ChildFragmentManager.BeginTransaction();
				fragmentTransaction.Add(Resource.Id.mapFragment, mapFragment);
				fragmentTransaction.Commit(); 
			}
			// Requests the map only while none is stored; OnResume calls this as well.
			SetupMap();

			pinButton = view.FindViewById<Button>(Resource.Id.pinButton);
			viewButton = view.FindViewById<Button>(Resource.Id.viewButton);
			layerButton = view.FindViewById<Button>(Resource.Id.layerButton);

			RegisterForContextMenu(viewButton);
			RegisterForContextMenu(layerButton);

			// Works as a toggle: it removes the marker if one exists, otherwise it drops a pin at
			// the camera centre.
			pinButton.Click += (object sender, System.EventArgs args) =>
			{
				if (marker != null)
				{
					RemovePin();
				}
				else
				{
					DropPin(null);
				}
			};

			viewButton.Click += (object sender, System.EventArgs args) =>
			{
				Activity.OpenContextMenu(viewButton);
			};

			layerButton.Click += (object sender, System.EventArgs args) =>
			{
                Activity.OpenContextMenu(layerButton);
			};

			pinButton.Enabled = mapEnabled;
			layerButton.Enabled = mapEnabled;
			return view;
		}

		public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
		{
			// Group 10 holds the map types, with item ids 0 to 2 matching SetMapType. Group 11
			// holds one item per layer, with the layer key as the item id so that
			// OnContextItemSelected can look up the name again.
			if (v.Id == Resource.Id.viewButton)
			{
				menu.SetHeaderTitle(Resource.String.CmdMapView);

				menu.Add(10, 0, 0, Resource.String.CmdRoadMap);
				menu.Add(10, 1, 1, Resource.String.CmdSatelliteView);
				menu.Add(10, 2, 2, Resource.String.CmdTerrainView);
			}
			else if (v.Id == Resource.Id.layerButton && layers != null)
			{
				menu.SetHeaderTitle(Resource.String.lbMapLayers);

				int i = 0;
				foreach (KeyValuePair<int, string> pair in layers)
				{
					menu.Add(11, pair.Key, i++, pair.Value);
				}
			}
		}

		public override bool OnContextItemSelected(IMenuItem item)
		{
			switch (item.GroupId)
			{
				case 10:
					SetMapType(item.ItemId);
					break;
				case 11:
					// The item id is the layer key. BindData sets mapLocation in the same step
					// that fills layers, which must happen before the layer menu can be built.
					mapLocation.LayerId = item.ItemId;
					layerButton.Text = layers[mapLocation.LayerId.Value];
					IsChanged = true;
					break;
			}

			return base.OnContextItemSelected(item);
		} 

		public override void OnResume()
		{
			base.OnResume();
			SetupMap();
		}

		public override void OnPause()
		{
			base.OnPause();
			// Turns off the device-location layer while paused; InitializeUiSettingsOnMap turns it
			// on again when a map is delivered.
			if (map != null)
			{
				map.MyLocationEnabled = false;
			}
			UpdateData();
		}

		private void SetupMap()
		{
			if (map == null)
			{
				mapFragment.GetMapAsync(this);
			}
		}

		private void BindData ()
		{
			mapLocation = GetMapLocation();
			if (mapLocation == null) {
				mapLocation = new MapLocation ();
			}

			LatLng latLng = null;
			// A saved position is pinned and centred; otherwise the camera centres on the device
			// location, if one is found, without a pin.
			if (mapLocation.Lat.HasValue && mapLocation.Lng.HasValue) {
				latLng = new LatLng (mapLocation.Lat.Value, mapLocation.Lng.Value);
				DropPin (latLng);
			} else {
				latLng = ZALROBEX.AL.LocationHelper.GetMyLocation (Activity);
			}
			if (latLng != null) {
				SetCenter (latLng, true);
			}

			//Bind layer data if any:
			layers = ZALROBEX.Core.DAL.IRData.GetMapLayers(this);
			// Uses the saved layer if it is still in the list; otherwise it takes the first entry
			// the dictionary enumerates and writes it into mapLocation. With no layers, the button
			// is hidden but keeps its space.
			if (layers.Count > 0) {
				if (mapLocation.LayerId.HasValue && layers.ContainsKey(mapLocation.LayerId.Value)) {
					layerButton.Text = layers[mapLocation.LayerId.Value];
				} else {
					//Select the first layer by default:
					foreach (KeyValuePair<int,string> pair in layers) {
						mapLocation.LayerId = pair.Key;
						layerButton.Text = pair.Value;
						break;
					}
				}
			} else {
				layerButton.Visibility = ViewStates.Invisible;
			}
			// Set even when nothing was edited, so the loaded or defaulted location counts as a
			// change.
			IsChanged = true;
		}

		public override bool OnUpdateData ()
		{
			UpdateMapLocation (mapLocation);
			return true;
		}

		public virtual MapLocation GetMapLocation ()
		{
			return null;
		}

		public virtual void UpdateMapLocation (MapLocation location)
		{}

		private void DropPin (LatLng latLng)
		{
			// Does nothing before the map is ready or while a pin already exists.
			if (map == null || marker != null) {
				return;
			}
			// A null position means "pin the current camera centre", which is also written into
			// mapLocation; a given position already comes from mapLocation.
			if (latLng == null) {
				latLng = map.CameraPosition.Target;
				mapLocation.Lat = latLng.Latitude;
				mapLocation.Lng = latLng.Longitude;
			}
			MarkerOptions options = new MarkerOptions().SetPosition(latLng).InvokeIcon(
				BitmapDescriptorFactory.DefaultMarker(BitmapDescriptorFactory.HueRed));
			marker = map.AddMarker(options);
			pinButton.Text = Resources.GetString(Resource.String.CmdUnPin);
			IsChanged = true;
		}

		private void RemovePin ()
		{
			if (marker != null) {
				marker.Remove ();
				marker = null;
				mapLocation.Lat = null;
				mapLocation.Lng = null;
			}
			pinButton.Text = Resources.GetString (Resource.String.CmdPinLocation);
			IsChanged = true;
		}

		private void SetCenter (LatLng latLng, bool autoZoom)
		{
			if (map == null) {
				return;
			}

			// Zoom level 17 is used when the centre comes from BindData.
			if(autoZoom)
				map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(latLng, 17));
			else
				map.MoveCamera(CameraUpdateFactory.NewLatLng(latLng));

			isCenterSet = true;
		}

		private void SetMapType(int mapType)
		{
			if (map == null) {
				return;
			}
			switch (mapType) {
				case 0: //Road
					map.MapType = GoogleMap.MapTypeNormal;
					break;
				case 1: //Satellite
					map.MapType = GoogleMap.MapTypeSatellite;
					break;
				case 2: //Terrain
					map.MapType = GoogleMap.MapTypeTerrain;
					break;
			}
			// Stored globally so the next map shown starts with the same type; values outside 0 to
			// 2 leave the map unchanged but are still stored.
			Global.MapType = mapType;
		}

		//Event Handlers

		public void OnMapReady(GoogleMap googleMap)
		{
			map = googleMap;
			if (map != null)
			{
				InitializeUiSettingsOnMap();
			}
			// BindData runs even if the map is null, in which case DropPin and SetCenter return
			// without acting.
			BindData();
			SetMapType(Global.MapType);
		}

		private void InitializeUiSettingsOnMap()
		{
			map.UiSettings.MyLocationButtonEnabled = true;
			map.UiSettings.CompassEnabled = true;
			map.UiSettings.ZoomControlsEnabled = true;
			map.MyLocationEnabled = true;
		}
	}
}
