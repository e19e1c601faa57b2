/*
 * Builds and styles Resco DetailView forms for the app's screens. CreateDetailView makes the
 * container. The Get...Style methods build DetailViewItemStyle objects. The Add... methods each
 * create one item, set its name, label and text, append it to the given view with a style, and
 * return it so callers can keep a reference. Sizes are constants multiplied at call time by the
 * context's DisplayMetrics: heights by Density, font heights by ScaledDensity, which also follows
 * the user's font size setting. Every style method builds a new style object, so changing a
 * returned style affects only the item it is added with.
 */
using Android.Graphics;
using Android.Util;
using Android.Views;
using ZALROBEX.Core;
using Resco.Controls;
using Resco.Controls.DetailView;
using System;

namespace ZALROBEX.AL
{
    public class RescoHelper
    {
        /// <summary>
        /// Base text size, multiplied by ScaledDensity wherever a font height is set; at
        /// ScaledDensity 2.0 it gives 28 pixels, and at 2.6 it gives 36 after the int cast
        /// truncates.
        /// </summary>
        const int FontSize = 14;
        /// <summary>
        /// Base row height, multiplied by Density; at Density 2.0 a row is 80 pixels.
        /// AddRosterLabel scales it by 1.5 or halves it.
        /// </summary>
        const int ItemHeight = 40;
        /// <summary>
        /// Row height of the buttons made by AddRosterButton, multiplied by Density, so it is 90
        /// pixels at Density 2.0.
        /// </summary>
        const int ButtonHeight = 45;
        const int DividerHeight = 20;

        /// <summary>
        /// Creates an empty DetailView with a light grey background, grey separators and the style
        /// from GetDefaultItemStyle; items are appended afterwards by the Add methods.
        /// </summary>
        public static DetailView CreateDetailView(Android.Content.Context context)
        {
            DetailViewItemStyle itemStyle = RescoHelper.GetDefaultItemStyle(context);

            // The group divider is scaled by ScaledDensity, so it grows with the user's font size,
            // while the scroll indicator follows Density only; at Density and ScaledDensity 2.0
            // they are 40 and 6 pixels.
            DetailView detailView = new DetailView(context)
            {
                ItemStyle = itemStyle,
                GroupDividerHeight = (int)(20 * context.Resources.DisplayMetrics.ScaledDensity),
                SeparatorColor = Color.Rgb(170, 170, 170),
                ScrollIndicatorWidth = (int)(3 * context.Resources.DisplayMetrics.Density)
            };
            detailView.SetBackgroundColor(Color.Argb(255, 243, 243, 243));
            // Draws the view in a software layer instead of with hardware acceleration.
            detailView.SetLayerType(LayerType.Software, null);

            return detailView;
        }

        /// <summary>
        /// Default look: white rows 40 units tall with bold black labels and black text at size 14,
        /// and dark grey for disabled items. It is built with an initializer and does not call
        /// SetDefaults, unlike the text box, label and roster styles.
        /// </summary>
        public static DetailViewItemStyle GetDefaultItemStyle(Android.Content.Context context)
        {
            return new DetailViewItemStyle
            {
                BackColor = (int)Color.White,
                LabelForeColor = (int)Color.Black,
                LabelFontStyle = FontStyle.Bold,
                TextForeColor = (int)Color.Black,
                DisabledColor = (int)Color.DarkGray,
                Height = (int)(ItemHeight * context.Resources.DisplayMetrics.Density),
                LabelFontHeight = (int)(FontSize * context.Resources.DisplayMetrics.ScaledDensity),
                TextFontHeight = (int)(FontSize * context.Resources.DisplayMetrics.ScaledDensity)
            };
        }

        /// <summary>
        /// Text box style with a caller-chosen height. The height is used as given, in pixels,
        /// while the font height is still scaled here, so callers convert first, as the
        /// one-argument overload and GetTextAreaStyle do.
        /// </summary>
        public static DetailViewItemStyle GetTextBoxStyle(Android.Content.Context context, int height)
        {
            DetailViewItemStyle itemStyle = new DetailViewItemStyle();
            // SetDefaults runs before the assignments below, so each field set afterwards replaces
            // whatever it put there.
            itemStyle.SetDefaults(context);
            itemStyle.Height = height;
            itemStyle.TextForeColor = (int)Color.Black;
            // Disabled text stays black, the same colour as enabled text.
            itemStyle.DisabledColor = (int)Color.Black;
            itemStyle.BackColor = (int)Color.White;
            itemStyle.TextFontHeight = (int)(FontSize * context.Resources.DisplayMetrics.ScaledDensity);
            return itemStyle;
        }

        /// <summary>
        /// Style for remarks: mid-grey text on white, with the same grey for the disabled state, in
        /// a row 40 units tall.
        /// </summary>
        public static DetailViewItemStyle GetRemarkStyle(Android.Content.Context context)
        {
            DetailViewItemStyle itemStyle = new DetailViewItemStyle()
            {
                Height = (int)(ItemHeight * context.Resources.DisplayMetrics.Density),
                TextForeColor = (int)Color.Rgb(102, 102, 102),
                DisabledColor = (int)Color.Rgb(102, 102, 102),
                BackColor = (int)Color.White,
                TextFontHeight = (int)(FontSize * context.Resources.DisplayMetrics.ScaledDensity)
            };

            return itemStyle;
        }

        /// <summary>
        /// Single-line box height is 40 × Density, for example 120 pixels at Density 3.0.
        /// </summary>
        public static DetailViewItemStyle GetTextBoxStyle(Android.Content.Context context)
        {
            int height = (int)(ItemHeight * context.Resources.DisplayMetrics.Density);
            return GetTextBoxStyle(context, height);
        }

        /// <summary>
        /// Text areas are 150 × Density tall, for example 300 pixels at Density 2.0, and keep the
        /// text box colours and font.
        /// </summary>
        public static DetailViewItemStyle GetTextAreaStyle(Android.Content.Context context)
        {
            int height = (int)(150 * context.Resources.DisplayMetrics.Density);
            return GetTextBoxStyle(context, height);
        }

        #region DetailItem Creation

        public static DetailItemTextBox GetTextBoxItem(string name)
        {
            return GetTextBoxItem(name, true);
        }

        /// <summary>
        /// Builds, but does not add, a single-line text box with its label hidden. The name is
        /// applied only when non-empty. The text starts empty and is set by the caller, as
        /// AddTextBox does.
        /// </summary>
        public static DetailItemTextBox GetTextBoxItem(string name, bool isEnabled)
        {
            DetailItemTextBox item = new DetailItemTextBox("")
            {
                LabelAlignment = ContentAlignment.TopLeft,
                LabelPosition = DetailItem.ItemLabelPosition.None,
                Multiline = false,
                LabelHeight = 0,
                IsEnabled = isEnabled
            };

            if (!string.IsNullOrEmpty(name))
                item.Name = name;

            return item;
        }

        public static DetailItemTextBox GetTextAreaItem(string name)
        {
            return GetTextAreaItem(name, true);
        }

        /// <summary>
        /// Multi-line counterpart of GetTextBoxItem with its lines aligned to the top left. Unlike
        /// GetTextBoxItem it assigns name without checking it, so a null or empty name is passed
        /// straight to the item.
        /// </summary>
        public static DetailItemTextBox GetTextAreaItem(string name, bool isEnabled)
        {
            DetailItemTextBox item = new DetailItemTextBox("")
            {
                Name = name,
                LabelAlignment = ContentAlignment.TopLeft,
                LabelPosition = DetailItem.ItemLabelPosition.None,
                LineAlignment = ContentAlignment.TopLeft,
                Multiline = true,
                LabelHeight = 0,
                IsEnabled = isEnabled
            };

            return item;
        }

        public static ZALROBEX.Screens.Shared.DetailItemLabel AddLabel(Android.Content.Context context, DetailView detailView, string text)
        {
            return AddLabel(context, detailView, text, false);
        }

        /// <summary>
        /// Adds a label through the one-argument AddItem, so no per-item style is given. AddLabel1
        /// does the same but passes GetLabelStyle.
        /// </summary>
        public static ZALROBEX.Screens.Shared.DetailItemLabel AddLabel(Android.Content.Context context, DetailView detailView, string text, bool highlight)
        {
            ZALROBEX.Screens.Shared.DetailItemLabel label = new ZALROBEX.Screens.Shared.DetailItemLabel(context, highlight)
            {
                Label = text
            };

            detailView.AddItem(label);

            return label;
        }

        /// <summary>
        /// Light grey row, 40 units tall, with bold black text. It differs from GetRosterBasicStyle
        /// only in the bold text style.
        /// </summary>
        public static DetailViewItemStyle GetLabelStyle(Android.Content.Context context)
        {
            DetailViewItemStyle itemStyle = new DetailViewItemStyle();
            int height = (int)(ItemHeight * context.Resources.DisplayMetrics.Density);
            itemStyle.SetDefaults(context);
            itemStyle.Height = height;
            itemStyle.TextForeColor = (int)Color.Black;
            itemStyle.DisabledColor = (int)Color.Black;
            itemStyle.BackColor = (int)Color.Rgb(240, 240, 240);
            itemStyle.TextFontStyle = FontStyle.Bold;
            itemStyle.TextFontHeight = (int)(FontSize * context.Resources.DisplayMetrics.ScaledDensity);
            return itemStyle;
        }

        /// <summary>
        /// Base style for the roster items: light grey background, black text in both enabled and
        /// disabled states, 40 units tall, font height 14. Roster callers change fields on this
        /// copy before adding their item.
        /// </summary>
        public static DetailViewItemStyle GetRosterBasicStyle(Android.Content.Context context)
        {
            DetailViewItemStyle itemStyle = new DetailViewItemStyle();
            int height = (int)(ItemHeight * context.Resources.DisplayMetrics.Density);
            itemStyle.SetDefaults(context);
            itemStyle.Height = height;
            itemStyle.TextForeColor = (int)Color.Black;
            itemStyle.DisabledColor = (int)Color.Black;
            itemStyle.BackColor = (int)Color.Rgb(240, 240, 240);
            itemStyle.TextFontHeight = (int)(FontSize * context.Resources.DisplayMetrics.ScaledDensity);
            return itemStyle;
        }
        /// <summary>
        /// Same as AddLabel, but the label is added with the bold light grey style from
        /// GetLabelStyle.
        /// </summary>
        public static ZALROBEX.Screens.Shared.DetailItemLabel AddLabel1(Android.Content.Context context, DetailView detailView, string text, bool highlight)
        {
            ZALROBEX.Screens.Shared.DetailItemLabel label = new ZALROBEX.Screens.Shared.DetailItemLabel(context, highlight)
            {
                Label = text
            };

            DetailViewItemStyle style = GetLabelStyle(context);
            detailView.AddItem(label, style);

            return label;
        }

        /// <summary>
        /// Adds a roster label that is never highlighted, with a black label colour. bold takes
        /// precedence, so smallLabel is ignored when bold is set. At Density and ScaledDensity 2.0,
        /// bold gives a 120-pixel row with 84-pixel bold fonts, smallLabel gives a 40-pixel row
        /// with 20-pixel fonts, and neither keeps the basic 80-pixel row.
        /// </summary>
        public static ZALROBEX.Screens.Shared.DetailItemLabel AddRosterLabel(Android.Content.Context context, DetailView detailView, string text, bool bold, bool smallLabel = false)
        {
            ZALROBEX.Screens.Shared.DetailItemLabel label = new ZALROBEX.Screens.Shared.DetailItemLabel(context, false)
            {
                Label = text
            };

            DetailViewItemStyle style = GetRosterBasicStyle(context);
            style.LabelForeColor = (int)Color.Black;
            if (bold)
            {
                // 1.5 times the base height is computed as a double and truncated by the cast; at
                // Density 1.5 it is 40 × 1.5 × 1.5 = 90 pixels.
                int height = (int)(ItemHeight * context.Resources.DisplayMetrics.Density * 1.5);
                style.Height = height;
                style.LabelFontStyle = FontStyle.Bold;
                style.LabelFontHeight = (int)(FontSize * context.Resources.DisplayMetrics.ScaledDensity * 3);
                style.TextFontStyle = FontStyle.Bold;
                style.TextFontHeight = (int)(FontSize * context.Resources.DisplayMetrics.ScaledDensity * 3);
            }
            else
            {
                if(smallLabel)
                {
                    int height = (int)(ItemHeight * context.Resources.DisplayMetrics.Density / 2);
                    style.Height = height;
                    style.LabelFontHeight = (int)(10 * context.Resources.DisplayMetrics.ScaledDensity);
                    style.TextFontHeight = (int)(10 * context.Resources.DisplayMetrics.ScaledDensity);
                }
                
            }
            detailView.AddItem(label, style);

            return label;
        }

        public static DetailItemTextBox AddTextBox(Android.Content.Context context, DetailView detailView, string name, string text)
        {
            return AddTextBox(context, detailView, name, text, true);
        }

        /// <summary>
        /// Adds a label-less single-line text box from GetTextBoxItem, with the 40-unit text box
        /// style. The text is set before the item is added.
        /// </summary>
        public static DetailItemTextBox AddTextBox(Android.Content.Context context, DetailView detailView, string name, string text, bool isEnabled)
        {
            DetailItemTextBox item = GetTextBoxItem(name, isEnabled);
            item.Text = text;

            DetailViewItemStyle style = GetTextBoxStyle(context);

            detailView.AddItem(item, style);

            return item;
        }

        /// <summary>
        /// Like the other AddTextBox overloads, but a non-empty title is shown as the label and an
        /// empty one hides the label. newTextboxStyle is not read.
        /// </summary>
        public static DetailItemTextBox AddTextBox(Android.Content.Context context, DetailView detailView,
            string name, string title, string text, bool isEnabled, bool newTextboxStyle = false)
        {
            DetailItemTextBox item = new DetailItemTextBox("")
            {
                LabelAlignment = ContentAlignment.TopLeft,
                Multiline = false,
                IsEnabled = isEnabled
            };

            if (!String.IsNullOrEmpty(name))
                item.Name = name;

            // An empty or null title hides the label. Otherwise only the label text is set, and
            // its position and height keep the item's own defaults.
            if (String.IsNullOrEmpty(title))
            {
                item.LabelHeight = 0;
                item.LabelPosition = DetailItem.ItemLabelPosition.None;
            }
            else
            {
                item.Label = title;
            }
            item.Text = text;
            DetailViewItemStyle style = GetTextBoxStyle(context);
            detailView.AddItem(item, style);

            return item;
        }

        /// <summary>
        /// Roster variant: right-aligned text on the light grey roster style. A title becomes a
        /// bold black label on the left, 40 units tall. allowMulti makes the box multi-line and the
        /// row 50 units tall.
        /// </summary>
        public static DetailItemTextBox AddRosterTextBox(Android.Content.Context context, DetailView detailView,
            string name, string title, string text, bool isEnabled, bool allowMulti = false)
        {
            DetailItemTextBox item = new DetailItemTextBox("")
            {
                LabelAlignment = ContentAlignment.TopLeft,
                Multiline = false,
                IsEnabled = isEnabled
            };

            if (!String.IsNullOrEmpty(name))
                item.Name = name;

            item.Text = text;
            
            // Fresh style per call, so the label and height changes below affect only this item.
            DetailViewItemStyle style = GetRosterBasicStyle(context);
            if (String.IsNullOrEmpty(title))
            {
                item.LabelHeight = 0;
                item.LabelPosition = DetailItem.ItemLabelPosition.None;
            }
            else
            {
                item.Label = title;
                style.LabelFontHeight = (int)(FontSize * context.Resources.DisplayMetrics.ScaledDensity);
                style.LabelFontStyle = FontStyle.Bold;
                style.LabelForeColor = (int)Color.Black;
                item.LabelPosition = DetailItem.ItemLabelPosition.Left;
                item.LabelHeight = (int)(ItemHeight * context.Resources.DisplayMetrics.Density);
            }
            if(allowMulti)
            {
                style.Height = (int)(50 * context.Resources.DisplayMetrics.Density);
                item.Multiline = true;
            }
            item.TextAlignment = ContentAlignment.TopRight;
            detailView.AddItem(item, style);

            return item;
        }


        /// <summary>
        /// Adds a multi-line item from GetTextAreaItem with the 150-unit text area style.
        /// </summary>
        public static DetailItemTextBox AddTextArea(Android.Content.Context context, DetailView detailView, string name, string text, bool isEnabled)
        {
            DetailItemTextBox item = GetTextAreaItem(name, isEnabled);
            item.Text = text;

            DetailViewItemStyle style = GetTextAreaStyle(context);

            detailView.AddItem(item, style);

            return item;
        }

        /// <summary>
        /// Adds a combo box bound through displayMember and valueMember, passing null instead of a
        /// style.
        /// </summary>
        public static Resco.Controls.DetailView.DetailItemComboBox AddComboBox(Android.Content.Context context, DetailView detailView,
            string name, string title, string displayMember, string valueMember)
        {
            DetailItemComboBox combo = new DetailItemComboBox("")
            {
                LabelAlignment = ContentAlignment.TopLeft,
                DisplayMember = displayMember,
                ValueMember = valueMember
            };

            if (!String.IsNullOrEmpty(name))
                combo.Name = name;

            // With no title, the label stays on the left but is fixed to zero width, so it takes
            // no room. The text items hide their label with the None position instead.
            if (String.IsNullOrEmpty(title))
            {
                combo.LabelPosition = DetailItem.ItemLabelPosition.Left;
                combo.LabelAutoWidth = false;
                combo.LabelWidth = 0;
            }
            else
            {
                combo.Label = title;
            }

            detailView.AddItem(combo, null);
            return combo;
        }

        /// <summary>
        /// Roster variant of AddComboBox on the basic roster style. A title becomes a bold black
        /// left label 40 units tall. displayLeft picks top-left text alignment, and the default is
        /// top-right.
        /// </summary>
        public static Resco.Controls.DetailView.DetailItemComboBox AddRosterComboBox(Android.Content.Context context, DetailView detailView,
            string name, string title, string displayMember, string valueMember, bool displayLeft = false)
        {
            DetailItemComboBox combo = new DetailItemComboBox("")
            {
                LabelAlignment = ContentAlignment.TopLeft,
                DisplayMember = displayMember,
                ValueMember = valueMember
            };
            DetailViewItemStyle style = GetRosterBasicStyle(context);
            if (!String.IsNullOrEmpty(name))
                combo.Name = name;

            if (String.IsNullOrEmpty(title))
            {
                combo.LabelPosition = DetailItem.ItemLabelPosition.Left;
                combo.LabelAutoWidth = false;
                combo.LabelWidth = 0;
            }
            else
            {
                combo.Label = title;
                style.LabelFontHeight = (int)(FontSize * context.Resources.DisplayMetrics.ScaledDensity);
                style.LabelFontStyle = FontStyle.Bold;
                style.LabelForeColor = (int)Color.Black;
                combo.LabelPosition = DetailItem.ItemLabelPosition.Left;
                combo.LabelHeight = (int)(ItemHeight * context.Resources.DisplayMetrics.Density);
                
            }
            if (displayLeft)
            {
                combo.TextAlignment = ContentAlignment.TopLeft;
            }
            else
            {
                combo.TextAlignment = ContentAlignment.TopRight;
            }

            detailView.AddItem(combo, style);
            return combo;
        }


        /// <summary>
        /// Adds a button-like link: white bold text centred on a blue row 45 units tall. name is
        /// both the shown text and the item name, so an empty name leaves the text unset.
        /// </summary>
        public static DetailItemLink AddRosterButton(Android.Content.Context context, DetailView detailView, string name, string title)
        {
            DetailItemLink link = new DetailItemLink("")
            {
                LabelAlignment = ContentAlignment.TopLeft
            };

            if (!String.IsNullOrEmpty(name))
            {
                link.Text = name;
                link.Name = name;
            }
            DetailViewItemStyle style = GetRosterBasicStyle(context);
            if (String.IsNullOrEmpty(title))
            {
                link.LabelPosition = DetailItem.ItemLabelPosition.Left;
                link.LabelAutoWidth = false;
                link.LabelWidth = 0;
            }
            else
            {
                link.Label = title;
            }
            // These assignments replace the roster style's height, colours and font style, so none
            // of its light grey look remains.
            style.Height = (int)(ButtonHeight * context.Resources.DisplayMetrics.Density);
            style.TextFontHeight = (int)(FontSize * context.Resources.DisplayMetrics.ScaledDensity);
            style.TextFontStyle = FontStyle.Bold;
            style.TextForeColor = (int)Color.White;
            style.BackColor = (int)Color.Rgb(48, 112, 203);
            link.TextAlignment = ContentAlignment.MiddleCenter;
            detailView.AddItem(link, style);
            return link;
        }

        /// <summary>
        /// Creates a DetailItemLinkEx but returns it typed as DetailItemLink. Its concrete type
        /// decides how EnableDetailView treats it.
        /// </summary>
        public static DetailItemLink AddLink(Android.Content.Context context, DetailView detailView, string name, string title)
        {
            DetailItemLink link = new Screens.Shared.DetailItemLinkEx("")
            {
                LabelAlignment = ContentAlignment.TopLeft
            };

            if (!String.IsNullOrEmpty(name))
                link.Name = name;

            if (String.IsNullOrEmpty(title))
            {
                link.LabelPosition = DetailItem.ItemLabelPosition.Left;
                link.LabelAutoWidth = false;
                link.LabelWidth = 0;
            }
            else
            {
                link.Label = title;
            }

            detailView.AddItem(link, null);
            return link;
        }

        /// <summary>
        /// Adds a date-time item whose format joins the ServerSettings date and time formats with a
        /// space. Both are read once, when the item is created, with TimeIncrement 1 and no style.
        /// </summary>
        public static DetailItemDateTime AddDateTime(Android.Content.Context context, DetailView detailView, string name, string title)
        {
            DetailItemDateTime dateTime = new DetailItemDateTime("")
            {
                LabelAlignment = ContentAlignment.TopLeft,
                TimeIncrement = 1,
                Format = string.Format("{0} {1}", ServerSettings.DateFormat, ServerSettings.TimeFormat)
            };

            if (!String.IsNullOrEmpty(name))
                dateTime.Name = name;

            if (String.IsNullOrEmpty(title))
            {
                dateTime.LabelPosition = DetailItem.ItemLabelPosition.Left;
                dateTime.LabelAutoWidth = false;
                dateTime.LabelWidth = 0;
            }
            else
            {
                dateTime.Label = title;
            }

            detailView.AddItem(dateTime, null);
            return dateTime;
        }

        /// <summary>
        /// Adds a checkbox with CheckState OnBeginCheck. Its label width is the screen width minus
        /// 80 × ScaledDensity, and the empty text is aligned top-right; for example, 1080 pixels at
        /// ScaledDensity 3.0 gives a label 840 pixels wide. The title is assigned even when empty.
        /// </summary>
        public static DetailItemCheckBox AddCheckBox(Android.Content.Context context, DetailView detailView, string name, string title)
        {
            DetailItemCheckBox item = new DetailItemCheckBox(context)
            {
                CheckState = DetailItemCheckBox.CheckboxState.OnBeginCheck
            };


            if (!String.IsNullOrEmpty(name))
            {
                item.Name = name;
            }

            DisplayMetrics dm = context.Resources.DisplayMetrics;

            item.LabelAutoWidth = false;
            item.LabelWidth = (int)(dm.WidthPixels - (80 * dm.ScaledDensity));
            item.LabelAlignment = ContentAlignment.TopLeft;
            item.LabelFontStyle = FontStyle.Regular;
            item.Label = title;
            item.Text = "";
            item.TextAlignment = ContentAlignment.TopRight;
            
            // The row height uses ScaledDensity rather than Density, unlike the other rows, so
            // this row also grows with the user's font size.
            DetailViewItemStyle style = new DetailViewItemStyle()
            {
                LabelForeColor = (int)Color.Black,
                LabelFontHeight = (int)(14 * context.Resources.DisplayMetrics.ScaledDensity),
                LabelFontStyle = FontStyle.Regular,
                DisabledColor = (int)Color.Black,
                TextForeColor = (int)Color.Black,
                BackColor = (int)Color.White,
                Height = (int)(40 * context.Resources.DisplayMetrics.ScaledDensity)
            };
            
            detailView.AddItem(item, style);

            return item;
        }

        /// <summary>
        /// Adds a nullable numeric item with the text box style. A title becomes the label, and an
        /// empty one hides it.
        /// </summary>
        public static DetailItemNumeric AddNumeric(Android.Content.Context context, DetailView detailView, string name, string title, string text)
        {
            DetailItemNumeric item = new DetailItemNumeric()
            {
                IsNullable = true,
                NoneText = "",
            };

            if (!String.IsNullOrEmpty(name))
                item.Name = name;

            if (String.IsNullOrEmpty(title))
            {
                item.LabelHeight = 0;
                item.LabelPosition = DetailItem.ItemLabelPosition.None;
            }
            else
            {
                item.Label = title;
            }

            // An empty or null text sets Value to null instead of assigning Text, with NoneText
            // set to an empty string.
            if (!String.IsNullOrEmpty(text))
                item.Text = text;
            else
                item.Value = null;

            DetailViewItemStyle style = GetTextBoxStyle(context);

            detailView.AddItem(item, style);

            return item;
        }

        /// <summary>
        /// Adds a multi-line remark with MultilineAutoheight, no label, IsEnabled false and the
        /// grey remark style.
        /// </summary>
        public static DetailItemTextBox AddRemark(Android.Content.Context context, DetailView detailView, string name, string text, bool isEnabled)
        {
            DetailItemTextBox item = new DetailItemTextBox("")
            {
                LabelAlignment = ContentAlignment.TopLeft,
                Multiline = true,
                MultilineAutoheight = true,
                IsEnabled = false
            };

            if (!String.IsNullOrEmpty(name))
                item.Name = name;


            item.LabelHeight = 0;
            item.LabelPosition = DetailItem.ItemLabelPosition.None;

            item.Text = text;
            DetailViewItemStyle style = GetRemarkStyle(context);
            detailView.AddItem(item, style);

            return item;
        }
        #endregion

        /// <summary>
        /// Sets every item in the view to enabled, except items whose exact runtime type is
        /// DetailItemLink, which are always disabled. GetType() equality does not match subclasses.
        /// DetailItemLinkEx items from AddLink therefore follow enabled like other items, while
        /// AddRosterButton links are always turned off.
        /// </summary>
        public static void EnableDetailView(DetailView detailView, bool enabled)
        {

            foreach (DetailItem item in detailView.Items)
            {
                if (item.GetType() != typeof(DetailItemLink))
                {
                    item.IsEnabled = enabled;
                }
                else
                {
                    item.IsEnabled = false;
                }
            }
        }
    }
}
