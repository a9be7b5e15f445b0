/*
 * Tests a rectangle's edge points against a circle and turns any hit into new move directions and
 * step sizes. CalculateLocation places the points, each setter flags a point that lies on or
 * outside the circle, and CheakPoint consumes and clears those flags.
 */
using System;
using System.Drawing;

namespace App.ScreenSaver
{
	public enum Alignment
	{
		TopLeft = 0x1,
		TopCenter = 0x2,
		TopRight = 0x4,
		MiddleLeft = 0x10,
		MiddleCenter = 0x20,
		MiddleRight = 0x40,
		BottomLeft = 0x100,
		BottomCenter = 0x200,
		BottomRight = 0x400
	}

	public enum VerticalAlignment
	{
		Top = 0,
		Middle = 1,
		Bottom = 2
	}

	public class LocationData
	{
		#region " Collide Enum "

		private enum DirCollide
		{
			None = 0,
			Left = 0x1,
			Right = 0x2,
			Top = 0x4,
			Bottom = 0x8,
		}

		#endregion

		#region Location Properties
		Point top;
		Point left;
		Point right;
		Point bottom;

		private Point Top
		{
			get
			{
				return top;
			}
			set
			{
				top = value;

				// Flags accumulate until CheakPoint clears them.
				if (IsCollide(top))
					_DirCollide |= DirCollide.Top;
			}
		}

		private Point Left
		{
			get
			{
				return left;
			}
			set
			{
				left = value;

				if (IsCollide(value))
					_DirCollide |= DirCollide.Left;
			}
		}

		private Point Right
		{
			get
			{
				return right;
			}
			set
			{
				right = value;

				if (IsCollide(value))
					_DirCollide |= DirCollide.Right;
			}
		}

		private Point Bottom
		{
			get
			{
				return bottom;
			}
			set
			{
				bottom = value;

				if (IsCollide(value))
					_DirCollide |= DirCollide.Bottom;
			}
		}

		#endregion

		#region " FildHelper "

		private Boolean IsCollide(Point compare)
		{
			int distance = CalculateDistanceFromCenter(compare);
			// Compares squared distances to avoid a square root: with radius 10, center (0,0) and
			// point (6,8), 36 + 64 = 100 >= 100, so it counts as a collision.
			return distance >= Math.Pow(_Radius, 2);
		}

		#endregion

		#region " CaculateLocation "

		public int CalculateLocation(int nextRight, int nextTop, int nextBottom, Size singleSize)
		{
			Right = new Point(nextRight, (nextTop + nextBottom) / 2);
			Top = new Point(nextRight - singleSize.Width / 2, nextTop);
			Bottom = new Point(nextRight - singleSize.Width / 2, nextBottom);

			return Right.X;
		}

		public int CalculateLocation(int nextRight, int nextTop, int nextBottom, Size singleSize, Size mulSize)
		{
			// Left lies a full mulSize width left of nextRight, and top and bottom sit half a
			// single width right of it.
			Left = new Point(nextRight - mulSize.Width, (nextTop + nextBottom) / 2);
			Top = new Point(nextRight - mulSize.Width + singleSize.Width / 2, nextTop);
			Bottom = new Point(nextRight - mulSize.Width + singleSize.Width / 2, nextBottom);

			return Left.X;
		}

		#endregion

		#region " Fields "

		private int _Radius;
		private Point _CircleCenter;

		private DirCollide _DirCollide;

		#endregion

		public LocationData(int radius, Point circleCenter)
		{
			// Runs before _Radius and _CircleCenter are set, so each test uses radius 0 and center
			// (0,0); distance 0 >= 0 sets every flag.
			Top = Left = Right = Bottom = new Point(0, 0);
			_Radius = radius;
			_CircleCenter = circleCenter;
		}

		public void CheakPoint(ref int step_X, ref int dir_X, ref int step_Y, ref int dir_Y)
		{
			if (_DirCollide == DirCollide.None)
				return;

			Random random = new Random();

			int allSet = step_X + step_Y;

			// ~x+1 negates, so tmp is (flags & 1) | -(flags & 2): Left gives 1, Right gives -2 and
			// both give -1. The sign becomes dir_X, and 0 leaves dir_X unchanged.
			int tmp = (int)_DirCollide & 1 | ~((int)_DirCollide & 2) + 1;
			if (tmp != 0)
			{
				tmp = tmp / Math.Abs(tmp);
				dir_X = tmp;
			}

			tmp = (int)_DirCollide & 4 | ~((int)_DirCollide & 8) + 1;
			if (tmp != 0)
			{
				tmp = tmp / Math.Abs(tmp);
				dir_Y = tmp;
			}

			// With both directions nonzero, step_X is drawn from [0, allSet); with dir_X 0 it is
			// 0. step_Y takes the rest, so the total step is kept.
			step_X = random.Next(allSet * 2 * Math.Abs(dir_X) / (Math.Abs(dir_X) + Math.Abs(dir_Y)));
			step_Y = allSet - step_X;

			_DirCollide = DirCollide.None;
		}

		private int CalculateDistanceFromCenter(Point point)
		{
			return (int)(Math.Pow(point.X - _CircleCenter.X, 2) + Math.Pow(point.Y - _CircleCenter.Y, 2));
		}
	}
}
