using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shakes a node: for the duration it is turned and moved by up to the angle given, then put back
/// where it was. Shaking a node that is already shaking makes that shake last longer.
/// </summary>
public static class ShakeUtil
{
	private static readonly Dictionary<FNode, float> _shakeEnds = new Dictionary<FNode, float>();

	public static void Go(FNode node, float duration, float angle)
	{
		if (_shakeEnds.TryGetValue(node, out float end))
		{
			_shakeEnds[node] = System.Math.Max(end, Time.time + duration);
			return;
		}
		_shakeEnds[node] = Time.time + duration;
		// Runs on Futile, whose coroutines no page stops, so the node is always put back.
		Futile.instance.StartCoroutine(Shake(node, angle));
	}

	private static IEnumerator Shake(FNode node, float angle)
	{
		Vector2 position = node.GetPosition();
		float rotation = node.rotation;
		while (Time.time < _shakeEnds[node])
		{
			node.SetPosition(position.x + RXRandom.Range(-angle, angle), position.y + RXRandom.Range(-angle, angle));
			node.rotation = rotation + RXRandom.Range(-angle, angle);
			yield return null;
		}
		node.SetPosition(position);
		node.rotation = rotation;
		_shakeEnds.Remove(node);
	}
}
