/*
 * Declares an enum of value kinds and a disposable window interface. The window has a title, a
 * read-only Guid, an IParcelable attribute and overflow menu items.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace SiteMeasure
{
    public enum DataType
    {
        String,
        Int,
        Bool,
            
        Distance,
        Angle,
        Temperature,
        Pressure,
    }

    public interface IDroidWindow : IDisposable
    {
        string Title { set; get; }
        string Guid { get; }
        IParcelable Attribute { get; set; }
        IList<PopupMenuItem> OverflowMenus { set; get; }
    }
}
