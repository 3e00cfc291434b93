/*
 * Extends the saved summary and detail rows with display-only text: a name for both and a unit for
 * details. Both stay serializable like their base classes.
 */
using System;
using FENDAZA.Models;

namespace FENDAZA.Business
{
    /// <summary>
    /// 区分集計に表示用の名称を加えたもの
    /// </summary>
    [Serializable]
    public class Division_work_sumEx : Division_work_sum
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// 区分明細に表示用の名称と単位を加えたもの
    /// </summary>
    [Serializable]
    public class Division_workEx : Division_work
    {
        public string Name { get; set; }
        public string Unit { get; set; }
    }
}
