/*
 * Plots the rows of a two-column array as a blue polyline scaled into a framed area, and labels
 * the frame with the minimum and maximum of each axis. SetChartData stores the array and title and
 * invalidates the panel, so the drawing happens in the next OnPaint. Rows with NaN in either
 * column are skipped.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace SCDVisualization {

	/// <summary>
	/// Draws chart data (rows of x, y) as a line with the ranges of its axes.
	/// </summary>
	public class CChartPanel : Panel {

		/// <summary>
		/// Left inset of the plot area and x position of the title; the y labels are drawn inside
		/// this margin at x = 2.
		/// </summary>
		private const int ChartMargin = 50;

		private double[,] _chartData;
		private string    _title;

		public CChartPanel() {
			this.DoubleBuffered = true;
			this.BackColor      = Color.White;
			_chartData          = null;
			_title              = "";
		}

		public double[,] ChartData {
			get {
				return _chartData;
			}
		}

		public void SetChartData(double[,] chartData, string title) {
			_chartData = chartData;
			_title     = title;
			this.Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e) {
			base.OnPaint(e);
			Graphics graphics = e.Graphics;
			graphics.DrawString(_title, this.Font, Brushes.Black, ChartMargin, 4);

			ArrayList points = new ArrayList();
			// The null check sits in the loop condition, so a null array draws only the title.
			for (int i = 0; _chartData != null && i < _chartData.GetLength(0); i++) {
				if (!Double.IsNaN(_chartData[i, 0]) && !Double.IsNaN(_chartData[i, 1])) {
					points.Add(new double[] { _chartData[i, 0], _chartData[i, 1] });
				}
			}
			// The plot area leaves 24 pixels at the top for the title, 30 at the bottom for the x
			// labels and 10 on the right; a 300 by 200 panel gives a 240 by 146 area at (50, 24).
			Rectangle area = new Rectangle(ChartMargin, 24, this.Width - ChartMargin - 10, this.Height - 24 - 30);
			// With no valid point, or a panel too small for any area, only the title is drawn.
			if (points.Count == 0 || area.Width <= 0 || area.Height <= 0) {
				return;
			}

			double xMin = Double.MaxValue, xMax = Double.MinValue, yMin = Double.MaxValue, yMax = Double.MinValue;
			foreach (double[] point in points) {
				xMin = Math.Min(xMin, point[0]);
				xMax = Math.Max(xMax, point[0]);
				yMin = Math.Min(yMin, point[1]);
				yMax = Math.Max(yMax, point[1]);
			}
			// A flat range becomes 1 so the scaling below never divides by zero; every point then
			// sits on the left edge, or on the bottom edge for y.
			double xRange = xMax > xMin ? xMax - xMin : 1.0;
			double yRange = yMax > yMin ? yMax - yMin : 1.0;

			graphics.DrawRectangle(Pens.Gray, area);
			graphics.DrawString(xMin.ToString("G4"), this.Font, Brushes.Black, area.Left, area.Bottom + 4);
			graphics.DrawString(xMax.ToString("G4"), this.Font, Brushes.Black, area.Right - 40, area.Bottom + 4);
			graphics.DrawString(yMax.ToString("G4"), this.Font, Brushes.Black, 2, area.Top);
			graphics.DrawString(yMin.ToString("G4"), this.Font, Brushes.Black, 2, area.Bottom - 14);

			PointF[] line = new PointF[points.Count];
			for (int i = 0; i < points.Count; i++) {
				double[] point = (double[]) points[i];
				// With xMin 0, xRange 10, Left 50 and Width 240, x = 5 maps to 50 + 0.5 * 240 =
				// 170; y is flipped, so yMin lands on Bottom and yMax on Top.
				line[i] = new PointF((float) (area.Left + (point[0] - xMin) / xRange * area.Width),
				                     (float) (area.Bottom - (point[1] - yMin) / yRange * area.Height));
			}
			// DrawLines needs at least two points, so a single point is drawn as a 4-pixel circle
			// centred on it.
			if (line.Length > 1) {
				graphics.DrawLines(Pens.Blue, line);
			}
			else {
				graphics.DrawEllipse(Pens.Blue, line[0].X - 2, line[0].Y - 2, 4, 4);
			}
		}
	}
}
