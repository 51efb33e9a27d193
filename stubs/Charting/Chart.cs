// Stand-in for the chart control of System.Windows.Forms.DataVisualization.Charting (Mono ships
// that assembly as an empty shell whose Chart throws). The members the pattern waveform editor
// uses: a chart with one area, X/Y axes with a zoomed view and fixed limits, titles, legends and
// line series of (x, y) points, drawn on the control; moving the mouse near a point raises
// GetToolTipText and shows the text it returns.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType { Point, FastPoint, Bubble, Line, Spline, StepLine, FastLine }

    public enum ChartElementType { Nothing, Title, PlottingArea, Axis, DataPoint }

    [Flags]
    public enum ScrollBarButtonStyles { None = 0, SmallScroll = 1, ResetZoom = 2, All = 3 }

    public class DataPoint
    {
        public double XValue { get; set; }
        public double[] YValues { get; set; } = new double[1];

        public DataPoint()
        {
        }

        public DataPoint(double xValue, double yValue)
        {
            XValue = xValue;
            YValues = new[] { yValue };
        }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
    }

    public class Series
    {
        public string Name { get; set; }
        public int BorderWidth { get; set; } = 1;
        /// <summary>
        /// A new series draws as a line here, and the enum has no Column; in the library a new
        /// Series defaults to Column.
        /// </summary>
        public SeriesChartType ChartType { get; set; } = SeriesChartType.Line;
        public DataPointCollection Points { get; } = new DataPointCollection();

        public Series()
        {
        }

        public Series(string name)
        {
            Name = name;
        }
    }

    public class Title
    {
        public string Text { get; set; }
    }

    public class Legend
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// Position and Size are internal fields here, while the library's AxisScaleView exposes them
    /// as public properties.
    /// </summary>
    public class AxisScaleView
    {
        /// <summary>Start and size of the zoomed view; NaN while not zoomed.</summary>
        internal double Position = double.NaN;
        internal double Size = double.NaN;
        public bool Zoomable { get; set; } = true;
        public double SmallScrollSize { get; set; } = double.NaN;
        public double SmallScrollMinSize { get; set; } = 1;

        public void Zoom(double viewStart, double viewEnd)
        {
            Position = viewStart;
            Size = viewEnd - viewStart;
        }
    }

    public class AxisScrollBar
    {
        public bool IsPositionedInside { get; set; } = true;
        public double Size { get; set; } = 14;
        public ScrollBarButtonStyles ButtonStyle { get; set; } = ScrollBarButtonStyles.All;
    }

    public class Axis
    {
        /// <summary>Fixed limits; NaN takes them from the view or the data.</summary>
        public double Minimum { get; set; } = double.NaN;
        public double Maximum { get; set; } = double.NaN;
        public AxisScaleView ScaleView { get; } = new AxisScaleView();
        public AxisScrollBar ScrollBar { get; } = new AxisScrollBar();

        /// <summary>The range drawn: the zoomed view, else the fixed limits, else the data's.</summary>
        internal void Range(double dataMin, double dataMax, out double min, out double max)
        {
            if (!double.IsNaN(ScaleView.Position) && ScaleView.Size > 0)
            {
                min = ScaleView.Position;
                max = ScaleView.Position + ScaleView.Size;
            }
            else
            {
                // Unset limits take the raw data extremes here, while the library rounds automatic
                // limits to its axis interval.
                min = double.IsNaN(Minimum) ? dataMin : Minimum;
                max = double.IsNaN(Maximum) ? dataMax : Maximum;
            }
            if (!(max > min))
            {
                max = min + 1;
            }
        }
    }

    /// <summary>
    /// Nothing in this stub reads these flags, so there is no cursor or drag selection; in the
    /// library IsUserSelectionEnabled lets the user drag out a range.
    /// </summary>
    public class Cursor
    {
        public bool IsUserEnabled { get; set; }
        public bool IsUserSelectionEnabled { get; set; }
    }

    public class ChartArea
    {
        public string Name { get; set; }
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        public Cursor CursorX { get; } = new Cursor();
        public Cursor CursorY { get; } = new Cursor();
    }

    public class HitTestResult
    {
        public ChartElementType ChartElementType { get; set; }
        public int PointIndex { get; set; } = -1;
        public Series Series { get; set; }
    }

    public class ToolTipEventArgs : EventArgs
    {
        public int X { get; }
        public int Y { get; }
        public string Text { get; set; }
        public HitTestResult HitTestResult { get; }

        public ToolTipEventArgs(int x, int y, string text, HitTestResult result)
        {
            X = x;
            Y = y;
            Text = text;
            HitTestResult = result;
        }
    }

    /// <summary>A list that redraws its chart when it changes.</summary>
    public class ChartCollection<T> : Collection<T>
    {
        /// <summary>
        /// Items are found only by position here; the library's chart collections also take an
        /// element name as index.
        /// </summary>
        private readonly Chart chart;

        internal ChartCollection(Chart chart)
        {
            this.chart = chart;
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            chart.Invalidate();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            chart.Invalidate();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            chart.Invalidate();
        }
    }

    public class TitleCollection : ChartCollection<Title>
    {
        internal TitleCollection(Chart chart) : base(chart)
        {
        }

        /// <summary>
        /// The string becomes the title's Text here; the library's Add(string) takes it as the new
        /// element's Name.
        /// </summary>
        public Title Add(string text)
        {
            Title title = new Title { Text = text };
            Add(title);
            return title;
        }
    }

    public class Chart : Control, ISupportInitialize
    {
        /// <summary>
        /// Series colours come from this list by series index, not from the library's default
        /// palette.
        /// </summary>
        private static readonly Color[] Palette = { Color.Blue, Color.Red, Color.Green, Color.DarkOrange, Color.Purple, Color.Teal, Color.Brown, Color.Magenta };
        private readonly ToolTip toolTip = new ToolTip();
        private string toolTipText;

        public ChartCollection<ChartArea> ChartAreas { get; }
        public ChartCollection<Legend> Legends { get; }
        public ChartCollection<Series> Series { get; }
        public TitleCollection Titles { get; }

        public event EventHandler<ToolTipEventArgs> GetToolTipText;

        public Chart()
        {
            ChartAreas = new ChartCollection<ChartArea>(this);
            Legends = new ChartCollection<Legend>(this);
            Series = new ChartCollection<Series>(this);
            Titles = new TitleCollection(this);
            BackColor = Color.White;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            Invalidate();
        }

        /// <summary>The plotting rectangle and the ranges of the first area's axes.</summary>
        private bool GetLayout(out Rectangle plot, out double xMin, out double xMax, out double yMin, out double yMax)
        {
            plot = Rectangle.FromLTRB(50, 10 + 20 * Titles.Count, ClientSize.Width - 10 - (Legends.Count > 0 ? 120 : 0), ClientSize.Height - 25);
            xMin = xMax = yMin = yMax = 0;
            if (ChartAreas.Count == 0 || plot.Width <= 0 || plot.Height <= 0)
            {
                return false;
            }
            DataPoint[] all = Series.SelectMany(s => s.Points).ToArray();
            double dxMin = all.Length > 0 ? all.Min(p => p.XValue) : 0, dxMax = all.Length > 0 ? all.Max(p => p.XValue) : 1;
            double dyMin = all.Length > 0 ? all.Min(p => p.YValues[0]) : 0, dyMax = all.Length > 0 ? all.Max(p => p.YValues[0]) : 1;
            ChartAreas[0].AxisX.Range(dxMin, dxMax, out xMin, out xMax);
            ChartAreas[0].AxisY.Range(dyMin, dyMax, out yMin, out yMax);
            return true;
        }

        private static PointF ToPixel(Rectangle plot, double xMin, double xMax, double yMin, double yMax, DataPoint p)
        {
            float x = plot.Left + (float)((p.XValue - xMin) / (xMax - xMin) * plot.Width);
            float y = plot.Bottom - (float)((p.YValues[0] - yMin) / (yMax - yMin) * plot.Height);
            return new PointF(x, y);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            for (int i = 0; i < Titles.Count; i++)
            {
                g.DrawString(Titles[i].Text, Font, Brushes.Black, 50, 5 + 20 * i);
            }
            if (!GetLayout(out Rectangle plot, out double xMin, out double xMax, out double yMin, out double yMax))
            {
                return;
            }
            // Only the ends of each range are labelled, with none of the grid lines or tick marks
            // the library's axes draw.
            g.DrawRectangle(Pens.Black, plot);
            g.DrawString(xMin.ToString("G4"), Font, Brushes.Black, plot.Left, plot.Bottom + 3);
            g.DrawString(xMax.ToString("G4"), Font, Brushes.Black, plot.Right - 40, plot.Bottom + 3);
            g.DrawString(yMax.ToString("G4"), Font, Brushes.Black, 2, plot.Top);
            g.DrawString(yMin.ToString("G4"), Font, Brushes.Black, 2, plot.Bottom - 12);
            g.SetClip(plot);
            for (int i = 0; i < Series.Count; i++)
            {
                Series s = Series[i];
                PointF[] pts = s.Points.Select(p => ToPixel(plot, xMin, xMax, yMin, yMax, p)).ToArray();
                using (Pen pen = new Pen(Palette[i % Palette.Length], Math.Max(1, s.BorderWidth)))
                {
                    // Spline and StepLine are drawn as straight segments here, not as curves or
                    // steps.
                    bool line = s.ChartType == SeriesChartType.Line || s.ChartType == SeriesChartType.FastLine || s.ChartType == SeriesChartType.Spline || s.ChartType == SeriesChartType.StepLine;
                    if (line && pts.Length > 1)
                    {
                        g.DrawLines(pen, pts);
                    }
                    else
                    {
                        foreach (PointF p in pts)
                        {
                            g.DrawEllipse(pen, p.X - 2, p.Y - 2, 4, 4);
                        }
                    }
                }
            }
            g.ResetClip();
            if (Legends.Count > 0)
            {
                for (int i = 0; i < Series.Count; i++)
                {
                    using (Brush b = new SolidBrush(Palette[i % Palette.Length]))
                    {
                        g.DrawString(Series[i].Name, Font, b, plot.Right + 10, plot.Top + 16 * i);
                    }
                }
            }
        }

        /// <summary>The data point within 5 pixels of the mouse, if any.</summary>
        private HitTestResult HitTest(int x, int y)
        {
            // HitTest is private here and reports only a data point within 5 pixels or the
            // plotting area; the library offers a public HitTest.
            HitTestResult result = new HitTestResult();
            if (!GetLayout(out Rectangle plot, out double xMin, out double xMax, out double yMin, out double yMax))
            {
                return result;
            }
            if (plot.Contains(x, y))
            {
                result.ChartElementType = ChartElementType.PlottingArea;
            }
            foreach (Series s in Series)
            {
                for (int i = 0; i < s.Points.Count; i++)
                {
                    PointF p = ToPixel(plot, xMin, xMax, yMin, yMax, s.Points[i]);
                    if (Math.Abs(p.X - x) <= 5 && Math.Abs(p.Y - y) <= 5)
                    {
                        result.ChartElementType = ChartElementType.DataPoint;
                        result.Series = s;
                        result.PointIndex = i;
                        return result;
                    }
                }
            }
            return result;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            ToolTipEventArgs args = new ToolTipEventArgs(e.X, e.Y, string.Empty, HitTest(e.X, e.Y));
            GetToolTipText?.Invoke(this, args);
            if (args.Text != toolTipText)
            {
                toolTipText = args.Text;
                toolTip.SetToolTip(this, toolTipText);
            }
        }
    }
}
