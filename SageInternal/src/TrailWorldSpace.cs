using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(MeshFilter), typeof(MeshRenderer))]
public class TrailWorldSpace : MonoBehaviour
{
	private Transform parentTransform;
	public Vector3 pointA;
	public Vector3 pointB;
	public float fadeTime;
	public Color startColor;
	public Color endColor;
	public AnimationCurve alphaCurve;
	
	public Transform ParentTransform
	{
		get 
		{
			return parentTransform;
		}
		set 
		{
			parentTransform = value;
		}
	}
	
	public void FadeAndDestroy()
	{
		// Waits fadeTime so already sampled points can fade before removal.
		Invoke( "DoDestroy", fadeTime );	
	}
	
	private void DoDestroy()
	{
		ObjectUtils.Destroy(gameObject);
	}

	/// This determines how often a new point is sampled (in seconds)
	private const float m_sampleInterval = 0.0166666675f;
	
	/// This determines the maximum number of points
	private const int m_maxSamples = 96;
	
	/// the amount of segments to slice a sample in
	private const int m_subdivision = 4;
	
	/// cached mesh of this instance
	private Mesh m_mesh;
	
	/// hard-limited points to prevent array allocation
	private Vector3[] m_meshVertices = new Vector3[m_maxSamples * m_subdivision * 2];
	
	/// hard-limited color points to prevent array allocation
	private Color[] m_meshColors = new Color[m_maxSamples * m_subdivision * 2];

	/// texture coordinates
	private Vector2[] m_meshUVs = new Vector2[m_maxSamples * m_subdivision * 2];
	
	/// hard-limited index count to prevent array allocation, (maxSamples * m_subdivision - 1) quads * 2 triangles per quad * 3 points per triangle
	private int[] m_meshIndices = new int[(m_maxSamples * m_subdivision - 1) * 2 * 3];
	
	/// track sampled points
	private Spline m_splineA = new Spline();
	private Spline m_splineB = new Spline();
	
	/// sampled points kept so the splines can be rebuilt when the oldest is dropped
	private List<Vector3> m_pointsA = new List<Vector3>();
	private List<Vector3> m_pointsB = new List<Vector3>();
	
	/// accompanying frame times for point a and point b
	private List<float> m_trailTime = new List<float>();
	
	/// accompany time of the last frame
	private float m_lastSampleTime;
	
	private void Awake()
	{
		m_mesh = GetComponent<MeshFilter>().mesh;
	}

	/// <summary>
	/// Resets history so a pooled trail starts empty on reuse.
	/// </summary>
	private void OnDisable()
	{
		m_lastSampleTime = 0.0f;
		m_splineA = new Spline();
		m_splineB = new Spline();
		m_trailTime.Clear();
		m_pointsA.Clear();
		m_pointsB.Clear();
		m_mesh.Clear();
	}
	
	private void LateUpdate()
	{
		// push a new set of points in every m_sampleInterval
		if (parentTransform && Time.fixedTime - m_lastSampleTime >= m_sampleInterval)
		{
			// Once m_maxSamples is reached, the oldest sample is dropped to keep the newest ones.
			if (m_trailTime.Count >= m_maxSamples)
			{
				m_trailTime.RemoveAt(0);
				m_pointsA.RemoveAt(0);
				m_pointsB.RemoveAt(0);
				m_splineA.Build(m_pointsA);
				m_splineB.Build(m_pointsB);
			}
			
			m_lastSampleTime = Time.fixedTime;
			Vector3 newPointA = parentTransform.TransformPoint(pointA);
			Vector3 newPointB = parentTransform.TransformPoint(pointB);
			m_pointsA.Add(newPointA);
			m_pointsB.Add(newPointB);
			m_splineA.Add(newPointA);
			m_splineB.Add(newPointB);
			m_trailTime.Add(Time.time);
		}
		
		// geometry can't be constructed with less than 2 points
		if (m_trailTime.Count < 2)
		{
			return;
		}
		
		// how many points we have sampled
		int sampleCount = Mathf.Min(m_trailTime.Count, m_maxSamples);
		
		// find the oldest point to display
		int startIndex = m_trailTime.FindIndex(t => Time.time - t <= fadeTime);
		if (startIndex == -1)
		{
			startIndex = sampleCount;
		}
		else
		{
			startIndex = Mathf.Clamp(startIndex - 1, 0, sampleCount);
		}

		// Unused triangles stay zero-index and degenerate, so stale quads vanish without
		// reallocating.
		Array.Clear(m_meshIndices, 0, m_meshIndices.Length);
		
		// calculate vertices and colors
		for (int i = startIndex; i < sampleCount; ++i)
		{
			for (int j = 0; j < m_subdivision; ++j)
			{
				// local vertex indices
				int indexA = ((i - startIndex) * m_subdivision + j) * 2;
				int indexB = indexA + 1;
				
				// normalised comulative subdivision level acros all samples
				float cumulativeDivisions = (i * m_subdivision + j) / (float)(sampleCount * m_subdivision);
				
				// assign vertices
				m_meshVertices[indexA] = m_splineA.GetPointAtTime(cumulativeDivisions);
				m_meshVertices[indexB] = m_splineB.GetPointAtTime(cumulativeDivisions);
				
				float sampleTime = m_trailTime[i];
				
				if (i < sampleCount - 1)
				{
					// Sub-steps interpolate time to the next sample so the fade is smooth.
					sampleTime = Mathf.Lerp(sampleTime, m_trailTime[i + 1], j / (float)m_subdivision);
				}
				
				float lerp = Mathf.Clamp01((Time.time - sampleTime) / fadeTime);
				
				Color lerpedColor = Color.Lerp(startColor, endColor, lerp);
				
				if (alphaCurve != null)
				{
					// Alpha follows age from the newest sample, so when sampling stops the curve
					// freezes.
					lerp = Mathf.Clamp01((m_lastSampleTime - sampleTime) / fadeTime);
					lerpedColor = new Color(lerpedColor.r, lerpedColor.g, lerpedColor.b, lerpedColor.a * alphaCurve.Evaluate(lerp));
				}
				
				// assign color
				m_meshColors[indexA] = lerpedColor;
				m_meshColors[indexB] = lerpedColor;
				
				// assign texture coordinates
				m_meshUVs[indexA] = new Vector2(0.0f, 0.0f);
				m_meshUVs[indexB] = new Vector2(1.0f, 1.0f);
				
				// stitch quads
				if (i < sampleCount - 1 || j < m_subdivision - 1)
				{
					// 6 indices per quad, placed by absolute subdivision index
					int indexC = (i * m_subdivision + j) * 2 * 3;
					int indexD = indexC + 1;
					int indexE = indexC + 2;
					int indexF = indexC + 3;
					int indexG = indexC + 4;
					int indexH = indexC + 5;
					
					// sample 1 (a-b)
					m_meshIndices[indexC] = indexA;
					m_meshIndices[indexD] = indexB;
					m_meshIndices[indexE] = indexB + 1;
					
					// sample 2 (b-c)
					m_meshIndices[indexF] = indexB + 1;
					m_meshIndices[indexG] = indexB;
					m_meshIndices[indexH] = indexB + 2;
				}
			}
		}

		m_mesh.Clear();
		m_mesh.vertices = m_meshVertices;
		m_mesh.colors = m_meshColors;
		m_mesh.uv = m_meshUVs;
		m_mesh.SetTriangles(m_meshIndices, 0);
	}
}
