/*
 * Shows a Google map for one checkpoint so the user can drop or remove a location pin, switch the
 * map type and pick a map layer. The map arrives asynchronously: SetupMap requests it from the
 * child MapFragment, and OnMapReady stores it, turns on the UI controls and calls BindData.
 * BindData loads the cached checkpoint's coordinates and layer, then either drops a pin or centres
 * on the device location, and fills the layer list. The fields lat, lng and layerId hold the edit,
 * and OnUpdateData writes them back; OnPause turns off my-location and calls UpdateData. DropPin,
 * SetCenter and SetMapType do nothing while map is null.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Views;
using Android.Widget;
using ZALROBEX.AL;
using ZALROBEX.Core;
using ZALROBEX.Core.BL;
using ZALROBEX.Core.DAL;

namespace ZALROBEX.Screens.CPM
{
	public class FCP_MapSection : Shared.BaseFragment, IOnMapReadyCallback
	{
		private Button pinButton;
		private Button viewButton;
		private Button layerButton;

		private MapFragment mapFragment;
		private GoogleMap map;
		private Marker marker;
		private Dictionary<int, string> layers;

		private long checkpointId;
		private double? lat;
		private double? lng;
		private int? layerId;
		private bool isCenterSet = false;

		#region Constructors

		/// <summary>
		/// Android needs this parameterless constructor to recreate the fragment; the checkpoint ID
		/// travels in Arguments, so it survives recreation.
		/// </summary>
		public FCP_MapSection()
		{}

		public FCP_MapSection(long checkpointId)
		{
			Bundle args = new Bundle();
			args.PutLong("CheckPointID", checkpointId);
			this.Arguments = args;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			if (Arguments != null)
			{
				this.checkpointId = Arguments.GetLong("CheckPointID");
			}
		}

		#endregion

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View rootView = inflater.Inflate(Resource.Layout.EditCPMapSection, null);

			pinButton = rootView.FindViewById<Button>(Resource.Id.pinButton);
			viewButton = rootView.FindViewById<Button>(Resource.Id.viewButton);
			layerButton = rootView.FindViewById<Button>(Resource.Id.layerButton);

			// A MapFragment already held by the child manager, as after recreation, is reused
			// instead of adding a second one.
			mapFragment = ChildFragmentManager.FindFragmentById(Resource.Id.map) as MapFragment;
			if (mapFragment == null)
			{
				mapFragment = MapFragment.NewInstance();
				FragmentTransaction fragmentTransaction = ChildFragmentManager.BeginTransaction();
				fragmentTransaction.Add(Resource.Id.map, mapFragment);
				fragmentTransaction.Commit();
			}

			// Needs mapFragment assigned above; it only requests a map while none is held.
			SetupMap();

			RegisterForContextMenu(viewButton);
			RegisterForContextMenu(layerButton);

			// The pin button toggles: an existing marker is removed, otherwise a pin is dropped at
			// the current camera centre.
			pinButton.Click += (sender, args) => {
				if (marker != null)
				{
					RemovePin();
				}
				else
				{
					DropPin(null);
				}
			};

			viewButton.Click += (sender, args) => {
				Activity.OpenContextMenu(viewButton);
			};

			layerButton.Click += (sender, args) => {
				Activity.OpenContextMenu(layerButton);
			};

			return rootView;
		}

		public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
		{
			if (v.Id == Resource.Id.viewButton)
			{
				menu.SetHeaderTitle(Resource.String.map_type);
				// Item IDs are the codes SetMapType understands (0 normal, 1 satellite, 2
				// terrain), while the order argument lists default, terrain, then satellite.
				menu.Add(10, 0, 0, Resource.String.map_default);
				menu.Add(10, 2, 1, Resource.String.map_terrain);
				menu.Add(10, 1, 2, Resource.String.map_satellite);
			}
			else if (v.Id == Resource.Id.layerButton && layers != null)
			{
				menu.SetHeaderTitle(Resource.String.layers);

				int i = 0;
				foreach (KeyValuePair<int, string> kv in layers)
				{
					// Each layer's key becomes the item ID, so OnContextItemSelected can read it
					// back as layerId.
					menu.Add(11, kv.Key, i++, kv.Value);
				}
			}
		}

		public override bool OnContextItemSelected(IMenuItem item)
		{
			// Group 10 is map type and group 11 is layer. Only a layer choice marks the section as
			// changed, because the map type is kept in Global and not on the checkpoint.
			switch (item.GroupId)
			{
				case 10:
					SetMapType(item.ItemId);
					break;
				case 11:
					layerId = item.ItemId;
					layerButton.Text = layers[layerId.Value];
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

			if (this.map != null)
			{
				this.map.MyLocationEnabled = false;
			}

			UpdateData();
		}

		public override bool OnUpdateData()
		{
			CPData.UpdateCheckpointLatLng(this, checkpointId, layerId, lat, lng);
			return true;
		}

		#region Helper functions

		private void SetupMap()
		{
			if (this.map == null)
			{
				this.mapFragment.GetMapAsync(this);
			}
		}

		private void BindData()
		{
			lat = null;
			lng = null;

			System.Data.DataRow row = CPData.GetCachedCP(this, this.checkpointId);
			if (row != null)
			{
				// A stored value of 1000 in either coordinate is treated the same as a null
				// column, so no pin is shown.
				if (row["Latitude"] != System.DBNull.Value)
				{
					lat = Convert.ToDouble(row["Latitude"]);
					if (lat == 1000)
						lat = null;
				}

				if (row["Longitude"] != System.DBNull.Value)
				{
					lng = Convert.ToDouble(row["Longitude"]);
					if (lng == 1000)
						lng = null;
				}

				if (row["LayerId"] != System.DBNull.Value)
				{
					layerId = Convert.ToInt32(row["LayerId"]);
				}
			}

			// With both coordinates, a pin is dropped there. Otherwise the camera centres on the
			// device location, when one is available, without a pin.
			LatLng latLng = null;
			if (lat.HasValue && lng.HasValue)
			{
				latLng = new LatLng(lat.Value, lng.Value);
				DropPin(latLng);
			}
			else
			{
				latLng = LocationHelper.GetMyLocation(Activity);
			}

			if (latLng != null)
			{
				SetCenter(latLng, true);
			}

			// Set up layers
			layers = IRData.GetMapLayers(this);
			// A stored layer that is missing from the list is replaced by the first layer; with no
			// layers at all, the button is hidden.
			if (layers.Count > 0)
			{
				if (layerId.HasValue && layers.ContainsKey(layerId.Value))
				{
					layerButton.Text = layers[layerId.Value];
				}
				else
				{
					foreach (KeyValuePair<int, string> kv in layers)
					{
						layerId = kv.Key;
						layerButton.Text = kv.Value;
						break;
					}
				}
			}
			else
			{
				layerButton.Visibility = ViewStates.Invisible;
			}

			// DropPin sets IsChanged, so it is cleared here so that loading on its own does not
			// count as an edit.
			IsChanged = false;
		}

		private void DropPin(LatLng latLng)
		{
			if (this.map == null)
				return;

			// Without a position, the pin goes at the camera centre and that point becomes
			// lat/lng. With a position, the caller has already set lat/lng.
			if (latLng == null)
			{
				latLng = this.map.CameraPosition.Target;

				lat = latLng.Latitude;
				lng = latLng.Longitude;
			}

			MarkerOptions markerOpt = new MarkerOptions()
				.SetPosition(latLng)
				.InvokeIcon(BitmapDescriptorFactory.DefaultMarker(0));

			marker = this.map.AddMarker(markerOpt);

			pinButton.Text = Resources.GetString(Resource.String.remove_pin);
			IsChanged = true;
		}

		private void RemovePin()
		{
			if (marker != null)
			{
				marker.Remove();
				marker = null;

				lat = null;
				lng = null;
			}

			pinButton.Text = Resources.GetString(Resource.String.drop_pin);
			IsChanged = true;
		}

		private void SetCenter(LatLng latLng, bool autoZoom)
		{
			if (this.map == null)
				return;

			if (autoZoom)
			{
				// Zooms to level 17 when autoZoom is set; otherwise the current zoom is kept.
				this.map.MoveCamera(CameraUpdateFactory.NewLatLngZoom(latLng, 17));
			}
			else
			{
				this.map.MoveCamera(CameraUpdateFactory.NewLatLng(latLng));
			}

			isCenterSet = true;
		}

		private void SetMapType(int mapType)
		{
			if (this.map == null)
				return;

			switch (mapType)
			{
				case 0:
					this.map.MapType = GoogleMap.MapTypeNormal;
					break;
				case 1:
					this.map.MapType = GoogleMap.MapTypeSatellite;
					break;
				case 2:
					this.map.MapType = GoogleMap.MapTypeTerrain;
					break;
			}

			// Stored globally so that OnMapReady applies the same type next time; an unknown code
			// is still stored but leaves the map unchanged.
			Global.MapType = mapType;
		}

		#endregion

		#region Callback

		public void OnMapReady(GoogleMap googleMap)
		{
			map = googleMap;
			if (map != null)
			{
				InitializeUiSettingsOnMap();
			}

			// BindData runs even when the map is null; its pin and centring steps then do nothing.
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

		private static readonly int REQUEST_PERMISSIONS_LOCATION = 1000;

		#endregion
	}
}
