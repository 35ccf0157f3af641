/*
 * Holds one BGI drawing in memory as a list of layers and a list of entities, and can be
 * duplicated through its copy constructor. The copy constructor rebuilds both lists item by item.
 * It picks each entity's wrapper class from the entity's Type value, so the copy gets new list and
 * wrapper objects rather than the source's own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObveDex.Mobile.DBManager.Tables;
using ObveDex.Mobile.DBManager;
using System.Windows.Controls;
using ObveDex.Mobile.Common;

namespace ObveDex.Mobile.BgiManager
{
    /// <summary>
    /// BGI全体の記録構造体.
    /// </summary>
    public class BgiData
    {
        /// <summary>
        /// コンストラクタ.
        /// </summary>
        public BgiData() 
        {
            // Both lists start empty, never null, so callers can add to them at once.
            Layers = new List<DbBgiLayer>();
            Entities = new List<DbBgiEntityBase>();
        }

        /// <summary>
        /// コンストラクタ.
        /// </summary>
        /// <param name="rhs">コピーイメージ</param>
        public BgiData(BgiData rhs) 
        {
            // Capacity is taken from the source count; a null rhs or null source list throws here.
            Layers = new List<DbBgiLayer>(rhs.Layers.Count);
            foreach (DbBgiLayer item in rhs.Layers)
            {
                Layers.Add(new DbBgiLayer(item));
            }
            Entities = new List<DbBgiEntityBase>(rhs.Entities.Count);
            foreach (DbBgiEntityBase item in rhs.Entities)
            {
                // Only Point, Circle, Line, Text and Polyline have a case; any other Type value,
                // the image type included, reaches the default branch.
                switch (item.Type)
                {
                    case ObveDex.Mobile.Cad.CadEntity.EntityType.Point:
                        Entities.Add(new DbBgiEntityPoint((DbBgiEntityPoint)item));
                        break;
                    case ObveDex.Mobile.Cad.CadEntity.EntityType.Circle:
                        Entities.Add(new DbBgiEntityCircle((DbBgiEntityCircle)item));
                        break;
                    case ObveDex.Mobile.Cad.CadEntity.EntityType.Line:
                        Entities.Add(new DbBgiEntityLine((DbBgiEntityLine)item));
                        break;
                    case ObveDex.Mobile.Cad.CadEntity.EntityType.Text:
                        Entities.Add(new DbBgiEntityText((DbBgiEntityText)item));
                        break;
                    case ObveDex.Mobile.Cad.CadEntity.EntityType.Polyline:
                        Entities.Add(new DbBgiEntityPolyline((DbBgiEntityPolyline)item));
                        break;
                    default:
                        // Throwing here abandons the whole copy, so a source holding an entity of
                        // another type cannot be copied with this constructor.
                        throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// BGIレイヤ情報.
        /// </summary>
        public List<DbBgiLayer> Layers { get; internal set; }

        /// <summary>
        /// BGI要素情報.
        /// </summary>
        public List<DbBgiEntityBase> Entities { get; internal set; }
    }
}
