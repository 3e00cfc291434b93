/*
 * Lays out and prints one block of medical-act lines on a form, taking its data from division
 * summary entries (`Division_work_sumEx`) and their detail entries (`Division_workEx`), and
 * behaves as a movable, resizable shape in the drawing tools. `Draw` and `Measuring` both run
 * `PerformDraw`, so the same layout arithmetic either paints the text or only returns the height
 * it would take. Detail rows are grouped under their summary by `Division_work_sum_id`. Each row
 * is padded into name, quantity and unit columns, then placed one character at a time on a fixed
 * 12 px grid that wraps at the rectangle's right edge. The rectangle and both lists are saved and
 * restored through `SerializationInfo` under keys built from the order number and object index.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Text;
using FENDAZA.Common;
using FENDAZA.Models;
using FENDAZA.Business;

namespace DrawTools {
    /// <summary>
    /// DrawMedicalActクラスはRectangle指定と区分明細データを持ち、同資学実施料を印字するクラスである。
    /// 1点のデータを表し、DrawObjectより派生する
    /// </summary>
    public class DrawMedicalAct : DrawObject {
        /// <summary>
        /// Position and size of the block; with no summary list it is the outline drawn, otherwise
        /// its X, Y and Right bound the text layout.
        /// </summary>
        private Rectangle _rectangle;

        //セリアライズ用
        private const String entryRectangle = "Rect";
        /// <summary>
        /// Key prefixes for `SaveToStream` and `LoadFromStream`; both methods must build the same
        /// keys for a saved object to load back.
        /// </summary>
        private const String entryDivisionWorkSumList = "DivisionWorkSumList";
        private const String entryDivisionWorkList = "DivisionWorkList";

        //描画用のData
        private List<Division_work_sumEx> _workSumList;
        /// <summary>
        /// Detail entries for every summary, matched to a summary by `Division_work_sum_id`.
        /// </summary>
        private List<Division_workEx> _workList;

        /// <summary>
        /// デフォルトフォントはメイリオ
        /// </summary>
        private Font _font = new Font("メイリオ", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(128)));

        /// <summary>
        /// BD対応 半角1文字が12.0005px幅であるからか、左詰桁が分からなくなる箇所がある。強制的に12で処理してみる
        /// </summary>
        private int charWidth = 12;

        /// <summary>
        /// マウスで作成するデフォルト版のコンストラクタ
        /// </summary>
        public DrawMedicalAct() {
            // Default 50 x 50 outline for a shape created with the mouse.
            SetRectangle(0, 0, 50, 50);
            Initialize();
        }

        /// <summary>
        /// 新規で添付文書の印字点を作成するコンストラクタ
        /// </summary>
        /// <param name="x">Rectangleのx</param>
        /// <param name="y">Rectangleのy</param>
        public DrawMedicalAct(int x, int y) {
            // Starts as a 1 x 1 outline at the given point.
            this._rectangle.X = x;
            this._rectangle.Y = y;
            this._rectangle.Width = 1;
            this._rectangle.Height = 1;

            Initialize();
        }

        /// <summary>
        /// データを保持した状態の添付文書印字点を作成するコンストラクタ
        /// </summary>
        /// <param name="x">Rectangleのx</param>
        /// <param name="y">Rectangleのy</param>
        /// <param name="workSumList">区分集計の集合</param>
        /// <param name="workList">区分明細の集合</param>
        public DrawMedicalAct(int x, int y, List<Division_work_sumEx> workSumList, List<Division_workEx> workList) {
            // Only the position is set here; the lists are kept by reference, not copied.
            this._rectangle.X = x;
            this._rectangle.Y = y;
            this._workSumList = workSumList;
            this._workList = workList;

            Initialize();
        }

        /// <summary>
        /// Examination_Date を取得または設定します。
        /// </summary>
        /// <value>Examination_Date</value>
        public DateTime Examination_date {
            // The getter reads the first summary entry, so it needs a non-null, non-empty list;
            // the setter writes the date into every summary and does nothing when the list is
            // null.
            get { return this._workSumList[0].Examination_date; }
            set {
                if (this._workSumList != null) {
                    foreach (Division_work_sumEx dwse in this._workSumList) {
                        dwse.Examination_date = value;
                    }
                }
            }
        }

        /// <summary>
        /// 整形済み添付文書を取得または設定します。
        /// </summary>
        /// <value>整形済み添付文書</value>
        public List<Division_work_sumEx> WorkSumList {
            get { return this._workSumList; }
            set { this._workSumList = value; }
        }

        /// <summary>
        /// 整形済み添付文書を取得または設定します。
        /// </summary>
        /// <value>整形済み添付文書</value>
        public List<Division_workEx> WorkList {
            get { return this._workList; }
            set { this._workList = value; }
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="isPrint">１:印刷フラグ、印刷が真の場合BDからの印刷のためフォントが大きくなる為に調整する。</param>
        override public void Draw(System.Drawing.Graphics g, bool isPrint = false) {
            // Paints the block; the returned rectangle is not needed here.
            PerformDraw(g, false, isPrint);
        }

        /// <summary>
        /// 描画後の医療行為のRectangle計算
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="isPrint">１:印刷フラグ、印刷が真の場合BDからの印刷のためフォントが大きくなる為に調整する。</param>
        /// <returns>描画後の医療行為のRectangle計算</returns>
        public Rectangle Measuring(System.Drawing.Graphics g, bool isPrint = false) {
            // Runs the same layout as `Draw` without painting, so the height returned matches what
            // `Draw` would produce for the same rectangle and font.
            return PerformDraw(g, true, isPrint);
        }

        /// <summary>
        /// 描画処理
        /// </summary>
        /// <param name="g">Graphics</param>
        /// <param name="measuring">Rectangle計算</param>
        /// <param name="isPrint">１:印刷フラグ、印刷が真の場合BDからの印刷のためフォントが大きくなる為に調整する。</param>
        /// <returns>描画後の医療行為のRectangle計算</returns>
        private Rectangle PerformDraw(System.Drawing.Graphics g, bool measuring = false, bool isPrint = false) {
            //調整
            Font font = _font;
            // For printing, the font is scaled to 92.3 %, e.g. 10 pt becomes 9.23 pt; this font is
            // created here and disposed at the end.
            if (isPrint) font = new Font(_font.FontFamily, _font.Size * 0.923F, _font.Style);

            //戻り値の初期化
            Rectangle work = this.Rectangle;

            //元からの状態の保存
            Matrix oldTransform = g.Transform;

            // With no summary data, only the outline is drawn and the returned rectangle keeps the
            // current height.
            if (this._workSumList == null) {
                //新規作成時の印字点
                using Pen pen = new Pen(Color.Black, -1F);
                if (!measuring) g.DrawRectangle(pen, this._rectangle);
            } else {
                //Top座標の初期化
                EnumsReceipt.divisionCategory category = (EnumsReceipt.divisionCategory)0;
                // `top` is the running y of the next row; it starts at the rectangle's top and
                // only grows.
                int top = this.Rectangle.Y;

                // A heading is written each time the category differs from the previous summary's,
                // so summaries of one category that follow each other share a single heading.
                foreach (Division_work_sumEx worksumex in this._workSumList) {
                    //先頭から順に描画
                    if (category != worksumex.Division_category) {
                        // A 5 px gap before each heading; it is counted when measuring too, so the
                        // height stays the same in both modes.
                        top += 5;
                        if (!measuring) {
                            //区分名Printの改行及び印字
                            using Font bold = new Font(font.FontFamily, font.Size, FontStyle.Bold);
                            // The heading is drawn in bold as the summary name in corner brackets,
                            // at the left edge of the current row.
                            g.DrawString(string.Format("【{0}】", worksumex.Name),
                             bold,
                             Brushes.Black,
                             new PointF(this.Rectangle.X, top));

                            //診療日はカテゴリ毎に1回しか印字しない。
                            if (category == (EnumsReceipt.divisionCategory)0) {
                                // The date is drawn only with the first heading, while `category`
                                // still holds its starting value.
                                string dspdate = worksumex.Examination_date.ToString("yyyy年" + "MM月" + "dd日");
                                // The date is aligned to the right by subtracting its measured
                                // width from the rectangle's right edge, and it sits on the
                                // rectangle's top row, not on the heading row.
                                int rwid = g.MeasureString(dspdate, bold).ToSize().Width;
                                g.DrawString(dspdate,
                                      bold,
                                      Brushes.Black,
                                      new PointF(this.Rectangle.Right - rwid, this.Rectangle.Y));
                            }
                        }
                        // The heading takes one row of the regular font's height, whether or not
                        // it was drawn.
                        top += font.Height;
                    }

                    //各区分の最大桁数を求める
                    int nameMax = MaxNameLength(this._workList, worksumex.Division_category);
                    int quantityMax = MaxQuantityLength(this._workList, worksumex.Division_work_sum_id);
                    int unitMax = MaxUnitLength(this._workList, worksumex.Division_work_sum_id);

                    //X座標
                    int left = this.Rectangle.X;

                    //文字列の比較のためにpadding処理した文字列を作成する。
                    foreach (Division_workEx workex in this._workList) {
                        // Only detail rows of the current summary are laid out under it; the whole
                        // detail list is scanned once per summary.
                        if (workex.Division_work_sum_id != worksumex.Division_work_sum_id) continue;

                        //文字列にpadding処理する。
                        StringBuilder sb = new StringBuilder();
                        
                        string name = workex.Name;
                        // Rows with `Master_kind` " " show their name in corner brackets;
                        // `MaxNameLength` measures the same bracketed form so the column width
                        // fits it.
                        if (workex.Master_kind == " ") name = "【" + name + "】";
                        sb.Append(PadRightAsByte(name, nameMax));
                        sb.Append(" ");
                        // Name-only rows get a blank quantity column of the same width; others get
                        // the quantity right-aligned, and a quantity of 0 shows as blank.
                        if (NameOnly(workex)) sb.Append(PadRightAsByte("", quantityMax)); else sb.Append(PadLeftAsByte(DrawToolsUtil.GetQty(workex) != 0 ? DrawToolsUtil.GetQty(workex).ToString() : "", quantityMax));
                        sb.Append(" ");
                        // For rows with `Master_kind` " ", division codes "22" and "21" get the
                        // fixed units 回分 and 日分 instead of the row's own unit; other rows use
                        // `GetUnit`.
                        if (NameOnly(workex)) sb.Append(PadRightAsByte("", unitMax));
                        else if (workex.Master_kind == " " && workex.Division_code == "22") sb.Append(PadRightAsByte("回分", unitMax));		//回数
                        else if (workex.Master_kind == " " && workex.Division_code == "21") sb.Append(PadRightAsByte("日分", unitMax));	//日数
                        else sb.Append(PadRightAsByte(DrawToolsUtil.GetUnit(workex), unitMax));
                        
                        // Example: with X = 0 and Width = 120, characters go at 0, 12, ... 108 and
                        // the next one wraps because 120 + 12 > 120, so a 25-character row takes
                        // 10, 10 and 5 cells over three rows.
                        for (int i = 0; i < sb.ToString().Length; i++) {
                            string character = sb.ToString().Substring(i, 1);
                            // Wraps before drawing when the character would cross the right edge;
                            // at least one character is drawn per row only if the width is 12 px
                            // or more.
                            if (left + charWidth > this.Rectangle.Right) {
                                left = this.Rectangle.X;
                                top += font.Height;
                            }

                            // When measuring, nothing is drawn but `left` and `top` still advance,
                            // so the wrapping matches drawing exactly.
                            if (!measuring) g.DrawString(character, font, Brushes.Black, left, top);

                            left += charWidth;
                        }

                        // Each detail row starts on a new line at the left edge, after its last
                        // wrapped row.
                        left = this.Rectangle.X;
                        top += font.Height;
                    }
                    // Remembering the category here is what lets the next summary skip the heading
                    // when it has the same category.
                    category = worksumex.Division_category;
                }
                // The returned height is how far top moved from Rectangle.Y, so it counts the 5 px
                // before each heading, heading rows, wrapped rows and line rows. X, Y and Width are
                // those of the current rectangle.
                work.Height = top - this.Rectangle.Y;
            }

            // Restores the caller's transform; nothing in this method changes it.
            g.Transform = oldTransform;
            // Only the scaled print font was created here; the shared `_font` is kept for later
            // draws.
            if (isPrint) font.Dispose();

            return work;
        }

        /// <summary>
        /// 名称のみで出力するか
        /// true:名称のみで出力 false:名称+数量+単位で出力
        /// </summary>
        /// <param name="dwex"></param>
        /// <returns></returns>
        private bool NameOnly(Division_workEx dwex) {
            // Sentence rows (code "23" with `Master_kind` " ") and comment rows (`Master_kind`
            // "C") print the name alone, with blank quantity and unit columns.
            if (dwex.Division_code == "23" && dwex.Master_kind == " ") {//文章
                return true;
            } else if (dwex.Master_kind == "C") {//コメント
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Rectangle用のRectangleプロパティ
        /// </summary>
        /// <value>Rectangle用のRectangleプロパティ</value>
        override public Rectangle Rectangle {
            // The block's position and size; the setter replaces the whole rectangle without
            // touching the lists.
            get { return this._rectangle; }
            set { this._rectangle = value; }
        }

        /// <summary>
        /// Rectangle用のSetRectangleメソッド
        /// </summary>
        /// <param name="x">Rectangleのx</param>
        /// <param name="y">Rectangleのy</param>
        /// <param name="width">Rectangleのwidth</param>
        /// <param name="height">Rectangleのheight</param>
        public void SetRectangle(int x, int y, int width, int height) {
            // Writes the four values as given; a negative width or height is kept until
            // `Normalize` runs.
            this._rectangle.X = x;
            this._rectangle.Y = y;
            this._rectangle.Width = width;
            this._rectangle.Height = height;
        }

        /// <summary>
        /// 必要なハンドルの数を返す
        /// </summary>
        /// <value>必要なハンドルの数</value>
        override public int HandleCount {
            // Eight resize handles: four corners and four edge midpoints.
            get { return 8; }
        }

        /// <summary>
        /// ハンドルの位置を返す
        /// </summary>
        /// <param name="handleNumber">ハンドル番号</param>
        /// <returns>ハンドルの位置(Point)</returns>
        override public Point GetHandle(int handleNumber) {
            // Handles go clockwise from the top-left corner: 1 top-left, 2 top middle, 3
            // top-right, 4 right middle, 5 bottom-right, 6 bottom middle, 7 bottom-left, 8 left
            // middle; any other number gives the top-left corner.
            int xCenter = this._rectangle.X + this._rectangle.Width / 2;
            int yCenter = this._rectangle.Y + this._rectangle.Height / 2;
            int x = this._rectangle.X;
            int y = this._rectangle.Y;

            switch (handleNumber) {
                case 1:
                    x = this._rectangle.X;
                    y = this._rectangle.Y;
                    break;
                case 2:
                    x = xCenter;
                    y = this._rectangle.Y;
                    break;
                case 3:
                    x = this._rectangle.Right;
                    y = this._rectangle.Y;
                    break;
                case 4:
                    x = this._rectangle.Right;
                    y = yCenter;
                    break;
                case 5:
                    x = this._rectangle.Right;
                    y = this._rectangle.Bottom;
                    break;
                case 6:
                    x = xCenter;
                    y = this._rectangle.Bottom;
                    break;
                case 7:
                    x = this._rectangle.X;
                    y = this._rectangle.Bottom;
                    break;
                case 8:
                    x = this._rectangle.X;
                    y = yCenter;
                    break;
            }

            return new Point(x, y);
        }

        /// <summary>
        /// 該当位置がオブジェクト範囲に
        /// </summary>
        /// <param name="point">該当ポイント</param>
        /// <returns>オブジェクト範囲に</returns>
        override public int HitTest(Point point) {
            // Handles are tested only while the shape is selected; handle numbers 1 to 8 win over
            // the body, 0 means inside the rectangle, -1 means outside.
            if (this.Selected) {
                for (int i = 1; i <= this.HandleCount; i++) {
                    if (GetHandleRectangle(i).Contains(point)) return i;
                }
            }

            if (PointInObject(point)) return 0;

            return -1;
        }

        //ここで診療行為各要素のそれぞれなHittestの判断不可

        /// <summary>
        /// 該当位置がオブジェクト範囲に
        /// </summary>
        /// <param name="point">該当ポイント</param>
        /// <returns>オブジェクト範囲に</returns>
        override protected bool PointInObject(Point point) {
            // The whole rectangle counts as the shape, so single text rows are not hit-tested one
            // by one.
            return this._rectangle.Contains(point);
        }

        /// <summary>
        /// ハンドル位置のカーソルを取得
        /// </summary>
        /// <param name="handleNumber">ハンドル番号</param>
        /// <returns>ハンドル位置のカーソル</returns>
        override public Cursor GetHandleCursor(int handleNumber) {
            // Cursors pair opposite handles: corners 1 and 5 share one diagonal, 3 and 7 the
            // other, edges 2 and 6 resize vertically, edges 4 and 8 horizontally.
            switch (handleNumber) {
                case 1:
                    return Cursors.SizeNWSE;
                case 2:
                    return Cursors.SizeNS;
                case 3:
                    return Cursors.SizeNESW;
                case 4:
                    return Cursors.SizeWE;
                case 5:
                    return Cursors.SizeNWSE;
                case 6:
                    return Cursors.SizeNS;
                case 7:
                    return Cursors.SizeNESW;
                case 8:
                    return Cursors.SizeWE;
                default:
                    return Cursors.Default;
            }
        }

        /// <summary>
        /// ハンドル番号毎に該当位置にポイントを持つ
        /// </summary>
        /// <param name="point">該当ポイント</param>
        /// <param name="handleNumber">ハンドル番号</param>
        override public void MoveHandleTo(Point point, int handleNumber) {
            //ハンドル番号毎にRectangleを処理
            int left = this.Rectangle.Left;
            // Only the edges that belong to the handle move, and the others stay put; e.g. handle
            // 4 moves only the right edge.
            int top = this.Rectangle.Top;
            int right = this.Rectangle.Right;
            int bottom = this.Rectangle.Bottom;

            switch (handleNumber) {
                case 1:
                    left = point.X;
                    top = point.Y;
                    break;
                case 2:
                    top = point.Y;
                    break;
                case 3:
                    right = point.X;
                    top = point.Y;
                    break;
                case 4:
                    right = point.X;
                    break;
                case 5:
                    right = point.X;
                    bottom = point.Y;
                    break;
                case 6:
                    bottom = point.Y;
                    break;
                case 7:
                    left = point.X;
                    bottom = point.Y;
                    break;
                case 8:
                    left = point.X;
                    break;
            }

            // Marks the shape as changed before the new bounds are applied.
            Dirty = true;

            // Dragging past the opposite edge gives a negative width or height, e.g. left 50 and
            // right 30 give width -20; `Normalize` turns this into a positive rectangle.
            SetRectangle(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// 指定オブジェクトとの交差を判別
        /// </summary>
        /// <param name="rectangle">対象オブジェクト</param>
        /// <returns>指定オブジェクトとの交差の有無</returns>
        override public bool IntersectsWith(Rectangle rectangle) {
            // Uses the outer rectangle only, so any overlap with the block counts as intersecting.
            return this.Rectangle.IntersectsWith(rectangle);
        }

        /// <summary>
        /// 指定位置に移動
        /// </summary>
        /// <param name="deltaX">x座標</param>
        /// <param name="deltaY">y座標</param>
        override public void Move(int deltaX, int deltaY) {
            // Shifts the position only; the size and the lists are unchanged.
            this._rectangle.X += deltaX;
            this._rectangle.Y += deltaY;

            Dirty = true;
        }

        /// <summary>
        /// デバック用ダンプ出力処理
        /// </summary>
        override public void Dump() {
            // Writes the base fields first, then this shape's rectangle values in invariant
            // culture.
            base.Dump();
            Trace.WriteLine("rectangle.X = " + this._rectangle.X.ToString(CultureInfo.InvariantCulture));
            Trace.WriteLine("rectangle.Y = " + this._rectangle.Y.ToString(CultureInfo.InvariantCulture));
            Trace.WriteLine("rectangle.Width = " + this._rectangle.Width.ToString(CultureInfo.InvariantCulture));
            Trace.WriteLine("rectangle.Height = " + this._rectangle.Height.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// 正規化
        /// </summary>
        override public void Normalize() {
            // Replaces the rectangle with its normalized form from `DrawRectangle`, so the width
            // and height become non-negative.
            this._rectangle = DrawRectangle.GetNormalizedRectangle(this._rectangle);
        }

        /// <summary>
        /// オブジェクトをシリアル化する
        /// </summary>
        /// <param name="info">情報</param>
        /// <param name="orderNumber">項番号</param>
        /// <param name="objectIndex">オブジェクト位置</param>
        override public void SaveToStream(SerializationInfo info, int orderNumber, int objectIndex) {
            // Keys look like "Rect3-0" for order number 3 and object index 0; the two lists are
            // stored the same way, under their own prefixes.
            info.AddValue(String.Format(CultureInfo.InvariantCulture,
                                        "{0}{1}-{2}",
                                        entryRectangle,
                                        orderNumber,
                                        objectIndex),
                                        this._rectangle);

            info.AddValue(String.Format(CultureInfo.InvariantCulture,
                                        "{0}{1}-{2}",
                                        entryDivisionWorkSumList,
                                        orderNumber,
                                        objectIndex),
                                        this._workSumList);

            info.AddValue(String.Format(CultureInfo.InvariantCulture,
                                        "{0}{1}-{2}",
                                        entryDivisionWorkList,
                                        orderNumber,
                                        objectIndex),
                                        this._workList);

            // The base fields are written after this class's values; `LoadFromStream` calls its
            // base after reading as well.
            base.SaveToStream(info, orderNumber, objectIndex);
        }

        /// <summary>
        /// オブジェクトを逆シリアル化する
        /// </summary>
        /// <param name="info">情報</param>
        /// <param name="orderNumber">項番号</param>
        /// <param name="objectIndex">オブジェクト位置</param>
        override public void LoadFromStream(SerializationInfo info, int orderNumber, int objectIndex) {
            // Each read uses the same key format as `SaveToStream`; a key that is missing from
            // `info` makes `GetValue` throw.
            this._rectangle = (Rectangle)info.GetValue(String.Format(CultureInfo.InvariantCulture,
                                        "{0}{1}-{2}",
                                        entryRectangle,
                                        orderNumber,
                                        objectIndex),
                                        typeof(Rectangle));

            this._workSumList = (List<Division_work_sumEx>)info.GetValue(String.Format(CultureInfo.InvariantCulture,
                                        "{0}{1}-{2}",
                                        entryDivisionWorkSumList,
                                        orderNumber,
                                        objectIndex),
                                        typeof(List<Division_work_sumEx>));

            this._workList = (List<Division_workEx>)info.GetValue(String.Format(CultureInfo.InvariantCulture,
                                        "{0}{1}-{2}",
                                        entryDivisionWorkList,
                                        orderNumber,
                                        objectIndex),
                                        typeof(List<Division_workEx>));
			//BD←ここまで、添付文書は値が保存された印字座標から、印字を開始します。
			//前回と同じ印字座標に印字データが保持された場合に
			//子供保険の算定情報登録時等、期間数により上限をオーバーすると、
			//算定情報の登録がキャンセルされ、前回と同じ印字座標がデータベースに保存されますが、
			//最大印字行は保存されないため、tbl_receiptのrctc_length[印字行]と違う印字座標が読み込まれます。
			//印字行は、Y座標の最大値の行数で求めるため、印字内容は正常ですが印字座標が保持できません
			//上限値は1140です。帳票の印字最大行は1169ですが、医療行為印字のバッファ20分と算定情報登録時のバッファ少々を引いて
			//1140を超える座標の場合は、印字座標を適正に戻します。
            if (_rectangle.Top > 1140) {
                _rectangle.Y = 100;
            }
            base.LoadFromStream(info, orderNumber, objectIndex);
        }

        #region ユーティリティメソッド

        /// <summary>
        /// 起点の定義のRectangleを計算返す
        /// </summary>
        /// <param name="x1">X1</param>
        /// <param name="y1">Y1</param>
        /// <param name="x2">X2</param>
        /// <param name="y2">Y2</param>
        /// <returns>起点を定めたRectangle</returns>
        public static Rectangle GetNormalizedRectangle(int x1, int y1, int x2, int y2) {
            // Example: (10, 20) and (4, 5) are swapped into (4, 5) and (10, 20), giving the
            // rectangle 4, 5, 6, 15.
            if (x2 < x1) {
                //swap x
                int tmp = x2;
                x2 = x1;
                x1 = tmp;
            }
            if (y2 < y1) {
                //swap y
                int tmp = y2;
                y2 = y1;
                y1 = tmp;
            }

            return new Rectangle(x1, y1, x2 - x1, y2 - y1);
        }

        /// <summary>
        /// 起点の定義のRectangleを計算返す
        /// </summary>
        /// <param name="p1">該当位置 P1</param>
        /// <param name="p2">該当位置 P2</param>
        /// <returns>起点を定めたRectangle</returns>
        public static Rectangle GetNormalizedRectangle(Point p1, Point p2) {
            return GetNormalizedRectangle(p1.X, p1.Y, p2.X, p2.Y);
        }

        /// <summary>
        /// 起点の定義のRectangleを計算返す
        /// </summary>
        /// <param name="r">Rectangle</param>
        /// <returns>起点を定めたRectangle</returns>
        public static Rectangle GetNormalizedRectangle(Rectangle r) {
            // Converts width and height to a far corner first, so a rectangle at (10, 10) with
            // size (-6, -4) becomes 4, 6, 6, 4.
            return GetNormalizedRectangle(r.X, r.Y, r.X + r.Width, r.Y + r.Height);
        }

        #endregion

        /// <summary>
        /// 複写を行うためにDrawMedicalActオブジェクトのクローンを作る
        /// </summary>
        /// <returns>複写用DrawMedicalActオブジェクト</returns>
        override public DrawObject Clone() {
            // The clone refers to the same two list objects as the original, so edits to list
            // entries show in both; only the rectangle value is copied.
            DrawMedicalAct clone = new DrawMedicalAct();
            clone._workSumList = this._workSumList;
            clone._workList = this._workList;
            clone._rectangle = this._rectangle;
            // Copies the fields held in `DrawObject` into the clone.
            FillDrawObjectFields(clone);

            return clone;
        }

        /// <summary>
        /// Returns the longest name in characters among detail rows whose summary has this
        /// category, or -1 when there are none, and padding to -1 adds nothing.
        /// </summary>
        private int MaxNameLength(List<Division_workEx> aList, EnumsReceipt.divisionCategory category) {
            int nameMax = -1;
				foreach (Division_workEx dwex in aList) {
					// The category is looked up through the summary list for every row, so the
					// cost grows with both list sizes.
					if (GetCategory(dwex.Division_work_sum_id) != category) continue;

					// Comment rows are skipped, so a long comment does not widen the name column
					// of the rows around it.
					if (dwex.Master_kind == "C") {//コメント
						continue;
					} else if (dwex.Master_kind == " ") {//文章
						if (("【" + dwex.Name + "】").Length > nameMax) nameMax = ("【" + dwex.Name + "】").Length;
					} else {
						if (dwex.Name.Length > nameMax) nameMax = dwex.Name.Length;
					}
				}
            return nameMax;
        }

        /// <summary>
        /// Measures `Quantity` as text for one summary's rows; -1 when the summary has no rows.
        /// </summary>
        private static int MaxQuantityLength(List<Division_workEx> aList, int division_work_sum_id) {
            int quantityMax = -1;
            foreach (Division_workEx dwex in aList) {
                if (dwex.Division_work_sum_id != division_work_sum_id) continue;

                if (dwex.Quantity.ToString().Length > quantityMax) quantityMax = dwex.Quantity.ToString().Length;
            }
            return quantityMax;
        }

        /// <summary>
        /// Measures `Unit` for one summary's rows; a null `Unit` on a matching row would throw
        /// here.
        /// </summary>
        private static int MaxUnitLength(List<Division_workEx> aList, int division_work_sum_id) {
            int unitMax = -1;
            foreach (Division_workEx dwex in aList) {
                if (dwex.Division_work_sum_id != division_work_sum_id) continue;

                if (dwex.Unit.Length > unitMax) unitMax = dwex.Unit.Length;
            }
            return unitMax;
        }
        /// <summary>
        /// Returns the category of the first summary with this id, or the value 0 when none
        /// matches.
        /// </summary>
        private EnumsReceipt.divisionCategory GetCategory(int division_work_sum_id) {
            EnumsReceipt.divisionCategory category = (EnumsReceipt.divisionCategory)0;
            foreach (Division_work_sumEx worksumex in this._workSumList) {
                if (worksumex.Division_work_sum_id == division_work_sum_id) {
                    category = worksumex.Division_category;
                    break;
                }
            }
            return category;
        }

        /// <summary>
        /// Counts the bytes of a string in the Shift_JIS encoding.
        /// </summary>
        private static int GetByteCount(string value) {
            Encoding sjisEnc = Encoding.GetEncoding("Shift_JIS");
            return sjisEnc.GetByteCount(value);
        }

        /// <summary>
        /// バイト数計算で右パディングして返す
        /// </summary>
        /// <param name="value">比較値</param>
        /// <param name="numberOfByte">比較バイト数</param>
        /// <returns>右パディングした値</returns>
        private static string PadRightAsByte(string value, int numberOfByte) {
            // Appends spaces until the character count, not the byte count, reaches the target;
            // longer values come back unchanged, and a target of 0 or -1 adds nothing.
            StringBuilder sb = new StringBuilder(value);
            while (sb.ToString().Length < numberOfByte) {
                sb.Append(" ");
            }
            return sb.ToString();
        }

        /// <summary>
        /// バイト数計算で左パディングして返す
        /// </summary>
        /// <param name="value">比較値</param>
        /// <param name="numberOfByte">比較バイト数</param>
        /// <returns>左パディングした値</returns>
        private static string PadLeftAsByte(string value, int numberOfByte) {
            // Inserts spaces at the front until the character count reaches the target, so numbers
            // end up right-aligned; e.g. "7" with a target of 3 becomes "  7".
            StringBuilder sb = new StringBuilder(value);
            while (sb.ToString().Length < numberOfByte) {
                sb.Insert(0, " ");
            }
            return sb.ToString();
        }
    }
}
