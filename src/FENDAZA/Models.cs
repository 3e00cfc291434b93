/*
 * Plain serializable rows. The summary has an id, an examination date and a category. Each detail
 * line has a property with the same id name, plus a code, a kind, a quantity, a display unit code
 * and a display amount.
 */
using System;
using FENDAZA.Common;

namespace FENDAZA.Models
{
    /// <summary>
    /// 区分集計（保存される列）
    /// </summary>
    [Serializable]
    public class Division_work_sum
    {
        public int Division_work_sum_id { get; set; }
        public DateTime Examination_date { get; set; }
        public EnumsReceipt.divisionCategory Division_category { get; set; }
    }

    /// <summary>
    /// 区分明細（保存される列）
    /// </summary>
    [Serializable]
    public class Division_work
    {
        public int Division_work_sum_id { get; set; }
        public string Division_code { get; set; }
        public string Master_kind { get; set; }
        public decimal Quantity { get; set; }
        public int Disp_unit_code { get; set; }
        public decimal Disp_suryo { get; set; }
    }
}
