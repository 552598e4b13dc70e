// Stands in for the Bezier spline plug-in: a component holding a cubic Bezier spline (local space) with arc-length tables and an iterator.
using System;
using System.Collections.Generic;
using UnityEngine;

public class BezierSplineComponent : MonoBehaviour
{
	public BaseSpline Spline = new BaseSpline();
}

[Serializable]
public class BaseSpline
{
	public enum SplineReparamType { InfoFields, ArcLength }
	public enum SplinePointType { Corner, AutoSmooth }

	[Serializable]
	public class SplinePoint
	{
		public Vector3 m_point;
		public SplinePointType m_type;
		public Vector3 m_prevctrl; // relative to m_point
		public Vector3 m_nextctrl; // relative to m_point
		[NonSerialized] internal Vector3 builtPrev, builtNext; // what the last Build derived for them
	}

	public SplineReparamType ReparamType = SplineReparamType.ArcLength;
	public int StepCount = 10;
	public List<SplinePoint> m_points = new List<SplinePoint>();

	float[] lengths = new float[0]; // arc length from the start at each step end, StepCount steps a segment
	int builtSteps = 1;

	public float Length { get { return lengths.Length > 0 ? lengths[lengths.Length - 1] : 0f; } }

	public int GetPointCount() { return m_points.Count; }

	public void RemoveAllPoints() { m_points.Clear(); }

	public void AppendPoint(Vector3 point, SplinePointType type, Vector3 prevCtrl, Vector3 nextCtrl)
	{
		m_points.Add(new SplinePoint { m_point = point, m_type = type, m_prevctrl = prevCtrl, m_nextctrl = nextCtrl });
	}

	// Stores the controls it derives (a control still holding what the last Build derived is derived anew)
	// and sums the chords of StepCount steps a segment into the arc-length table.
	public void Build()
	{
		for (int i = 0; i < m_points.Count; i++)
		{
			SplinePoint p = m_points[i];
			if (Given(p, false) == Vector3.zero) p.m_prevctrl = p.builtPrev = Control(i, false);
			if (Given(p, true) == Vector3.zero) p.m_nextctrl = p.builtNext = Control(i, true);
		}
		builtSteps = Math.Max(StepCount, 1);
		int segments = Math.Max(m_points.Count - 1, 0);
		lengths = new float[segments * builtSteps + 1];
		Vector3 prev = segments > 0 ? m_points[0].m_point : Vector3.zero;
		for (int i = 1; i < lengths.Length; i++)
		{
			Vector3 p = Evaluate((i - 1) / builtSteps, (float)((i - 1) % builtSteps + 1) / builtSteps);
			lengths[i] = lengths[i - 1] + (p - prev).magnitude;
			prev = p;
		}
	}

	public SplineIterator GetIterator() { return new SplineIterator(this); }

	// resolution points a segment, plus the last point.
	public void GenerateDrawPoints(int resolution, out Vector3[] points)
	{
		int segments = Math.Max(m_points.Count - 1, 0);
		points = new Vector3[m_points.Count == 0 ? 0 : segments * resolution + 1];
		for (int i = 0; i < points.Length; i++)
			points[i] = i == points.Length - 1 ? m_points[segments].m_point : Evaluate(i / resolution, (float)(i % resolution) / resolution);
	}

	static Vector3 Given(SplinePoint p, bool next)
	{
		Vector3 control = next ? p.m_nextctrl : p.m_prevctrl;
		return control == (next ? p.builtNext : p.builtPrev) ? Vector3.zero : control;
	}

	// The control used for a point: as given; else Corner a third of the chord toward that neighbour,
	// AutoSmooth mirrors the other given one, or with none follows the neighbours.
	Vector3 Control(int i, bool next)
	{
		SplinePoint p = m_points[i];
		Vector3 own = Given(p, next), other = Given(p, !next);
		int last = m_points.Count - 1;
		if (own != Vector3.zero) return own;
		if (p.m_type == SplinePointType.Corner) return (m_points[next ? Math.Min(i + 1, last) : Math.Max(i - 1, 0)].m_point - p.m_point) / 3f;
		if (other != Vector3.zero) return -other;
		Vector3 tangent = (m_points[Math.Min(i + 1, last)].m_point - m_points[Math.Max(i - 1, 0)].m_point) / (i == 0 || i == last ? 3f : 6f);
		return next ? tangent : -tangent;
	}

	Vector3 Evaluate(int segment, float t)
	{
		Vector3 a = m_points[segment].m_point, d = m_points[segment + 1].m_point;
		Vector3 b = a + Control(segment, true), c = d + Control(segment + 1, false);
		float u = 1f - t;
		return u * u * u * a + 3f * u * u * t * b + 3f * u * t * t * c + t * t * t * d;
	}

	// The point at an arc length from the start (clamped to the spline), by the table of the last Build.
	Vector3 PositionAt(float distance)
	{
		if (lengths.Length < 2) return m_points.Count > 0 ? m_points[0].m_point : Vector3.zero;
		int i = 1;
		while (i < lengths.Length - 1 && lengths[i] < distance) i++;
		float span = lengths[i] - lengths[i - 1];
		float u = (i - 1 + (span > 0f ? Mathf.Clamp01((distance - lengths[i - 1]) / span) : 1f)) / builtSteps;
		int segment = Math.Min((int)u, (lengths.Length - 1) / builtSteps - 1);
		return Evaluate(segment, u - segment);
	}

	public class SplineIterator
	{
		readonly BaseSpline spline;
		float distance;

		internal SplineIterator(BaseSpline spline) { this.spline = spline; }

		public void Iterate(float distance) { this.distance += distance; }

		public Vector3 GetPosition() { return spline.PositionAt(distance); }
	}
}
