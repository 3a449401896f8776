// Replacement for the WTPulsator helper: it moves named float properties of objects between two
// values in time with a beat, found by reflection, each time HandleUpdate is called.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class WTPulsator
{
    private class PulsateProperty
    {
        public object target;
        public PropertyInfo property;
        public float fromValue;
        public float toValue;
        public float beats;
    }

    private readonly List<PulsateProperty> _properties = new List<PulsateProperty>();
    private float _beatsPlayed;

    public WTPulsator(float bpm)
    {
        this.bpm = bpm;
    }

    public float bpm { get; set; }

    /// <summary>The property goes from one value to the other and back once every given number of beats.</summary>
    public void AddPulsateProperty(object target, string propertyName, float fromValue, float toValue, float beats)
    {
        _properties.Add(new PulsateProperty { target = target, property = target.GetType().GetProperty(propertyName), fromValue = fromValue, toValue = toValue, beats = beats });
    }

    public void RemoveTargetObject(object target)
    {
        _properties.RemoveAll(p => p.target == target);
    }

    public void HandleUpdate()
    {
        _beatsPlayed += Time.deltaTime * bpm / 60f;
        foreach (PulsateProperty p in _properties)
        {
            float wave = 0.5f - 0.5f * MathF.Cos(2f * MathF.PI * _beatsPlayed / p.beats);
            p.property.SetValue(p.target, p.fromValue + (p.toValue - p.fromValue) * wave);
        }
    }
}
