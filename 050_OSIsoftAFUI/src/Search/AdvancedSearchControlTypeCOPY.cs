using System;

namespace OSIsoft.AF.UI.Search
{
    /// <summary>    
    /// 内置控件种类
    /// </summary>
    
    [Serializable]
    [System.Runtime.InteropServices.ComVisible(true)]

    public enum AdvancedSearchControlTypeCOPY
    {
        /// <summary>
        /// 未知类型
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 文本控件
        /// </summary>
        Text = 1,
        /// <summary>
        /// 日期选择控件
        /// </summary>
        Date = 2,
        /// <summary>
        /// 数据库选择控件
        /// </summary>
        Database = 3,
        /// <summary>
        /// 下拉框控件
        /// </summary>
        ComboBox = 4,
        /// <summary>
        /// 元素搜索控件
        /// </summary>
        ElementSearch = 5,
        /// <summary>
        /// 值搜索控件
        /// </summary>
        ValueSearch = 6,
        /// <summary>
        /// 事件帧搜索控件
        /// </summary>
        EventFrameSearch = 7,
        /// <summary>
        /// 持续时间查询控件
        /// </summary>
        DurationQuery = 8,
        /// <summary>
        /// PI系统选择控件
        /// </summary>
        PISystem = 9

    }
}
