/*
 * Defines category and unit enums whose Description attributes carry their display text, a helper
 * that reads that text, and the abstract hook through which the host supplies medical acts. When a
 * value has no description, the helper falls back to the enum's own string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FENDAZA.Business;
using DrawTools;

namespace FENDAZA.Common
{
    public class EnumsReceipt
    {
        /// <summary>
        /// 区分（0 は未設定）
        /// </summary>
        public enum divisionCategory
        {
            [Description("診察")]
            Shinsatsu = 1,
            [Description("薬剤")]
            Yakuzai,
            [Description("注射")]
            Chusha,
            [Description("処置")]
            Shochi,
            [Description("手術")]
            Shujutsu,
            [Description("検査")]
            Kensa,
            [Description("画像診断")]
            Gazou
        }

        /// <summary>
        /// 単位コード
        /// </summary>
        public enum UnitCode
        {
            [Description("分")]
            Fun = 1,
            [Description("回")]
            Kai,
            [Description("種")]
            Shu,
            [Description("箱")]
            Hako,
            [Description("巻")]
            Maki,
            [Description("枚")]
            Mai,
            [Description("本")]
            Hon,
            [Description("組")]
            Kumi,
            [Description("セット")]
            Set,
            [Description("個")]
            Ko,
            /// <summary>
            /// Numbering jumps here, so 11 to 15, 17, 19 and 20 have no member.
            /// </summary>
            [Description("錠")]
            Jo = 16,
            [Description("包")]
            Ho = 18,
            [Description("mL")]
            Ml = 21
        }
    }

    public class Utility
    {
        /// <summary>
        /// 列挙値の Description を返す。無ければ名前を返す。
        /// </summary>
        public static string GetEnumDescription(Enum value)
        {
            // A value with no named member, such as (UnitCode)11, turns into the string "11" and
            // finds no field, so "11" is returned.
            System.Reflection.FieldInfo fi = value.GetType().GetField(value.ToString());
            DescriptionAttribute[] attributes = fi == null ? new DescriptionAttribute[0] : (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attributes.Length > 0 ? attributes[0].Description : value.ToString();
        }
    }

    /// <summary>
    /// 診療行為の取得。ホストが実装して DrawArea.Initialize に渡す。
    /// </summary>
    public abstract class MedicalActionHandler
    {
        /// <summary>
        /// The date and both lists are passed by ref, so an implementation may replace them
        /// outright and the caller then sees the new objects.
        /// </summary>
        public abstract void GetMedicalAct(ToolMedicalAct.OpemMode mode, ref DateTime examination_date, ref List<Division_work_sumEx> workSumList, ref List<Division_workEx> workList);
    }
}
