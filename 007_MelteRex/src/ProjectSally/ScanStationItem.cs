/*
 * Represents one scan station as a bindable item. It holds the station's rendering model, its
 * bounding boxes and a visibility flag that is saved whenever it is set. The IsVisible setter
 * writes the flag either to the scan's database row or to a per-group visibility map in the
 * project's RegScan container. UpdateIsVisible reads the stored flag back without writing it
 * again. The color methods switch the model's color mode, and FileName is the key for every
 * database lookup.
 */
using Logicross.Database;
using Database = Logicross.Database.Database;
using ProjectSally.DatabaseExtensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using Brimeto.Sde;

namespace ProjectSally
{
    public class ScanStationItem : INotifyPropertyChanged
    {
        /// <summary>
        /// SetBoundingBoxes fills this list with exactly one entry, the model's box, replacing
        /// whatever it held before.
        /// </summary>
        public List<Rect3D> StationIncludedBoundingBoxes { get; set; } = new List<Rect3D>();
        private bool _isVisible;
        private bool _isHeaderEnabled = true;

        /// <summary>
        /// The constructor sets the backing field directly, so building an item neither saves
        /// visibility nor raises a change event.
        /// </summary>
        public ScanStationItem(bool isVisible = true)
        {
            this._isVisible = isVisible;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string ScanIndex { get; set; }
        public string StationName { get; set; }
        public bool IsGroupMember { get; set; }
        public bool IsHeaderEnabled
        {

            get
            {
                return _isHeaderEnabled;

            }
            set
            {
                _isHeaderEnabled = value;
                RaisePropertyChanged();
            }

        }

        public bool IsVisible
        {

            get
            {
                return _isVisible;

            }
            // Group members save the flag on their DbScanData row, matched by FileName; if no row
            // exists, the value changes only in memory. Other items write the container's group
            // map. Both paths then raise the change.
            set
            {
                _isVisible = value;
                if (IsGroupMember)
                {
                    var record = Database.SelectFirst<DbScanData>(WhereSelector.Gen("FileName", FileName));
                    if (record != null)
                    {
                        record.ScanVisible = value;
                        Database.Update(record);
                    }
                }
                else
                {
                    var t_temp = ProjectManager.GetContainer<RegScan>();
                    // The group key is the text before the first colon of ScanIndex: "3:1" gives
                    // "3", and an index with no colon is used whole. ScanIndex must not be null on
                    // this path.
                    string subIndex = ScanIndex.Split(':')[0];
                    t_temp.GroupVisible[subIndex] = value;
                    ProjectManager.SetContainer(t_temp, false);
                }
                RaisePropertyChanged();
            }

        }


        public string FileName { get; set; }

        public Brimeto.Sde.Model Model { get; set; }

        public StationItem StationItem { get; set; }

        public void SetBoundingBoxes()
        {
            this.StationIncludedBoundingBoxes.Clear();
            // Model must be set before this call, since its BoundingBox is read directly.
            this.StationIncludedBoundingBoxes.Add(this.Model.BoundingBox);
        }

        protected virtual void RaisePropertyChanged([CallerMemberName] string name = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>
        /// Goes around the IsVisible setter so the stored value isn't written straight back. If no
        /// row matches FileName, the flag stays as it was and no change is raised.
        /// </summary>
        public void UpdateIsVisible()
        {
            var record = Database.SelectFirst<DbScanData>(WhereSelector.Gen("FileName", FileName));
            if (record != null)
            {
                this._isVisible = record.ScanVisible;
                RaisePropertyChanged(nameof(IsVisible));
            }
        }

        public void SetGrayScaleIntensityColor()
        {
            this.Model.SetColorMode(SdeColorMode.GrayScaleIntensity);
        }

        public void SetColorCodedIntensityColor()
        {
            this.Model.SetColorMode(SdeColorMode.ColorCodedIntensity);
        }

        public void SetHeightColor()
        {
            this.Model.SetColorMode(SdeColorMode.Height);
        }

        public void SetScanColor()
        {
            this.Model.SetColorMode(SdeColorMode.VertexColor);
            // The same blending arguments are used in SetStationColor, so both vertex-color paths
            // look alike apart from the color.
            this.Model.SetBlending(-0.2, 1.00, 0.4);
            var record = Database.SelectFirst<DbScanData>(WhereSelector.Gen("FileName", FileName));
            // ScanColor is split into four comma-separated byte values in A,R,G,B order. For
            // example, "255,0,128,255" gives opaque A=255, R=0, G=128, B=255. byte.Parse throws on
            // text that isn't a number from 0 to 255.
            string[] colorValue = record.ScanColor.Split(',');
            byte A = byte.Parse(colorValue[0]);
            byte R = byte.Parse(colorValue[1]);
            byte G = byte.Parse(colorValue[2]);
            byte B = byte.Parse(colorValue[3]);
            this.Model.SetColor(Color.FromArgb(A, R, G, B));
        }

        /// <summary>
        /// Takes the color from the caller rather than the database, so no row lookup is needed.
        /// </summary>
        public void SetStationColor(Color color)
        {
            this.Model.SetColorMode(SdeColorMode.VertexColor);
            this.Model.SetBlending(-0.2, 1.00, 0.4);
            this.Model.SetColor(color);
        }
    }
}
