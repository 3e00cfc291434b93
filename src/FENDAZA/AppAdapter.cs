/*
 * Lets library code ask its host for a value without a direct reference to it. Request raises a
 * static event that carries the question type and a number, then returns whatever a handler placed
 * in Result.
 */
using System;

namespace FENDAZA.AppAdapter
{
    /// <summary>
    /// ホストへの問い合わせ内容と、ホストが設定する結果
    /// </summary>
    public class AdapterEventArgs : EventArgs
    {
        public enum AdapterType { PatientPath, SchemaPath, StampPath, EyeClinicTemplate }

        public AdapterEventArgs(AdapterType type, int no)
        {
            Type = type;
            No = no;
        }

        public AdapterType Type { get; private set; }
        public int No { get; private set; }
        public object Result { get; set; }
    }

    /// <summary>
    /// ホストへの問い合わせ。誰も答えなければ null。
    /// </summary>
    public static class Adapter
    {
        public static event EventHandler<AdapterEventArgs> Requested;

        public static object Request(AdapterEventArgs.AdapterType type, int no)
        {
            AdapterEventArgs e = new AdapterEventArgs(type, no);
            // With no subscriber the result stays null; with several subscribers, the last one to
            // set Result decides the value.
            if (Requested != null) Requested(null, e);
            return e.Result;
        }
    }
}
