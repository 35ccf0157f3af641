using System;
using System.Collections.Generic;
using System.Windows.Forms;

using ObveDex.Mobile.Common;
using ObveDex.Mobile.Cad;

namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断図中で図化点・復元図化点から定義点を検索するビューが継承する抽象クラス
    /// </summary>
    public abstract class BaseXSectionCadControlSelectComposedPntMapView : BaseDetailMapView
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BaseXSectionCadControlSelectComposedPntMapView(DataCenter dataCenter, BaseLogicData data)
            : base(dataCenter, data, CadControl.Type.XSection)
        {
        }

        /// <summary>
        /// 選択される横断
        /// </summary>
        public XSection XSection { get; set; }

        /// <summary>
        /// 描画は定義点を検索するため、指定のポイントを描画する
        /// </summary>
        public abstract bool OnSetEntitySelected(List<CadEntity> entList, MouseEventArgs me);
    }
}
