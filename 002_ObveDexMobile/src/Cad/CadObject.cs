/*
 * Each ObjectType member is a compile-time constant equal to a CadEntity.EntityType value, so it
 * can serve directly as a case label in a switch on an entity's type, with no conversion.
 */
namespace ObveDex.Mobile.Cad
{
    /// <summary>
    /// CAD図形の種別名（CadEntity.EntityType の別名）
    /// </summary>
    public static class CadObject
    {
        /// <summary>
        /// 図形種別．CadEntity.Type と比較できるよう CadEntity.EntityType の値を持つ．
        /// </summary>
        public static class ObjectType
        {
            public const CadEntity.EntityType Point = CadEntity.EntityType.Point;
            public const CadEntity.EntityType Line = CadEntity.EntityType.Line;
            public const CadEntity.EntityType Polyline = CadEntity.EntityType.Polyline;
            public const CadEntity.EntityType Vertex = CadEntity.EntityType.Vertex;
            public const CadEntity.EntityType Circle = CadEntity.EntityType.Circle;
            public const CadEntity.EntityType Clothoid = CadEntity.EntityType.Clothoid;
            public const CadEntity.EntityType Text = CadEntity.EntityType.Text;
            public const CadEntity.EntityType Icon = CadEntity.EntityType.Icon;
        }
    }
}
