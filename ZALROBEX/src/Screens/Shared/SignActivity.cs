/*
 * Screen that captures a signature on a SignaturePadView and stores it as a JSON list of (x, y)
 * tuples plus a bitmap. On create, GetSignature supplies previously stored JSON, which is parsed
 * back into points and drawn on the pad. On save, the pad's points are serialized and passed with
 * the rendered image to SaveSignature before the base save runs. The base GetSignature and
 * SaveSignature do nothing, so subclasses decide where the signature lives.
 */
using System;
using System.Collections.Generic;
using PointF = System.Drawing.PointF;

using Android.OS;
using Android.Graphics;

using SignaturePad;

using Newtonsoft.Json;

using ZALROBEX.Core;

namespace ZALROBEX.Screens.Shared
{
    public class SignActivity : BaseEditActivity
    {
        SignaturePadView signView;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The secure window flag prevents screenshots of this screen when the server setting
            // asks for it.
            if (ServerSettings.DisableScreenShot)
                Window.SetFlags(Android.Views.WindowManagerFlags.Secure, Android.Views.WindowManagerFlags.Secure);

            SetContentView(Resource.Layout.FSM_Sign);

            signView = FindViewById<SignaturePadView>(Resource.Id.sign);
            signView.SignatureLineColor = Color.DarkGray;
            signView.StrokeColor = Color.Black;
            signView.BackgroundColor = Color.White;

            SetTitle(Resource.String.Signature);
            LoadSignature();
        }

        public override bool OnSave()
        {
            List<Tuple<float, float>> points = new List<Tuple<float, float>>();
            // When the pad reports no points, SaveSignature is skipped, but the base save still
            // runs.
            if (signView.Points != null)
            {
                foreach (PointF point in signView.Points)
                {
                    points.Add(new Tuple<float, float>(point.X, point.Y));
                }
                // Newtonsoft writes each tuple as an object with Item1 and Item2, which is the
                // same shape LoadSignature reads back.
                SaveSignature(JsonConvert.SerializeObject(points), signView.GetImage(true, true));
            }

            return base.OnSave();
        }

        public virtual string GetSignature()
        {
            return null;
        }
        public virtual void SaveSignature(string signature, Bitmap bitmap)
        {
        }

        private void LoadSignature()
        {
            string signature = GetSignature();
            // A null or empty string, or a list with zero points, leaves the pad blank.
            if (!string.IsNullOrEmpty(signature))
            {
                List<Tuple<float, float>> points = JsonConvert.DeserializeObject<List<Tuple<float, float>>>(signature);
                if (points.Count > 0)
                {
                    var result = new PointF[points.Count];

                    for (var i = 0; i < points.Count; i++)
                    {
                        result[i] = new PointF(points[i].Item1, points[i].Item2);
                    }
                    signView.LoadPoints(result);
                }
            }
        }
    }
}
