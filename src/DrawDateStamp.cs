/*
 * A date stamp that also draws a summary text after the date and writes it out along with the base
 * stamp fields.
 */
using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;

namespace DrawTools
{
    /// <summary>
    /// 日付スタンプ：日付の後に摘要を印字する
    /// </summary>
    public class DrawDateStamp : DrawTimeStamp
    {
        private const string entrySummary = "Summary";

        private string _summary = string.Empty;

        public DrawDateStamp()
        {
        }

        public DrawDateStamp(int x, int y, string date, Font font, Color foreColor, string format)
            : base(x, y, date, font, foreColor, format)
        {
        }

        public string Summary
        {
            get { return _summary; }
            set { _summary = value; }
        }

        public override void Draw(Graphics g, bool isPrint = false)
        {
            base.Draw(g, isPrint);
            // With no summary, only the date drawn by the base class appears.
            if (string.IsNullOrEmpty(_summary)) return;

            // 摘要は日付の右に続けて印字し、矩形を広げる
            using (SolidBrush brush = new SolidBrush(ForeColor))
            {
                // The summary starts at the right edge of the current rectangle and shares its
                // top, font and colour.
                g.DrawString(_summary, Font, brush, new PointF(Rectangle.Right, Rectangle.Y));
            }
            SizeF size = g.MeasureString(_summary, Font);
            SetRectangle(Rectangle.X, Rectangle.Y, Rectangle.Width + (int)size.Width, Rectangle.Height);
        }

        public override void SaveToStream(SerializationInfo info, int orderNumber, int objectIndex)
        {
            // The key joins the entry name with the order number and index, so order 2, object 5
            // is stored as "Summary2-5".
            info.AddValue(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entrySummary, orderNumber, objectIndex), _summary);
            base.SaveToStream(info, orderNumber, objectIndex);
        }

        public override void LoadFromStream(SerializationInfo info, int orderNumber, int objectIndex)
        {
            // Values are looked up by name, so the order relative to the base entries does not
            // matter, but the entry must be there.
            _summary = info.GetString(string.Format(CultureInfo.InvariantCulture, "{0}{1}-{2}", entrySummary, orderNumber, objectIndex));
            base.LoadFromStream(info, orderNumber, objectIndex);
        }

        public override DrawObject Clone()
        {
            // The parameterless constructor is used and each stamp field is copied by hand, then
            // the base selection, colour and pen width.
            DrawDateStamp obj = new DrawDateStamp();
            obj.Rectangle = Rectangle;
            obj.Date = Date;
            obj.Font = Font;
            obj.ForeColor = ForeColor;
            obj.DateStampFormat = DateStampFormat;
            obj._summary = _summary;
            FillDrawObjectFields(obj);
            return obj;
        }
    }
}
