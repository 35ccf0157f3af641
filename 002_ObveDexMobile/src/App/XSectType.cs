namespace ObveDex.Mobile.App
{
    /// <summary>
    /// 横断面タイプ(形状テンプレート)
    /// </summary>
    /// <remarks>
    /// The build form template a road is shown with. An empty one (TemplateID 0) applies no
    /// template, so every build form of a section is used.
    /// </remarks>
    public class XSectType
    {
        public XSectType()
        {
            this.Clear();
        }

        public XSectType(ObveDex.Mobile.DBManager.DbBuildFormTemplate template)
        {
            this.Clear();
            if (template != null)
            {
                this.TemplateID = template.TemplateID;
                this.Name = template.Name;
            }
        }

        /// <summary>
        /// テンプレートID (0: テンプレートなし)
        /// </summary>
        public int TemplateID { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// テンプレートなしに戻す
        /// </summary>
        public void Clear()
        {
            this.TemplateID = 0;
            this.Name = string.Empty;
        }
    }
}
