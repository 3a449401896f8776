// Replacement for the Futile 2D framework's particle system: each particle moves by its speed and
// goes from its start to its end colour, scale and rotation over its lifetime, then ends.
using System.Collections.Generic;
using UnityEngine;

public class FParticleDefinition
{
    public FAtlasElement element;
    public float lifetime = 1.0f;
    public float x = 0.0f;
    public float y = 0.0f;
    public float speedX = 0.0f;
    public float speedY = 0.0f;
    public float startScale = 1.0f;
    public float endScale = 1.0f;
    public Color startColor = Color.white;
    public Color endColor = Color.white;
    public float startRotation = 0;
    public float endRotation = 0;

    public FParticleDefinition(string elementName)
    {
        element = Futile.atlasManager.GetElementWithName(elementName);
    }

    internal FParticleDefinition Copy()
    {
        return (FParticleDefinition)MemberwiseClone();
    }
}

public class FParticleSystem : FFacetNode
{
    public class Particle
    {
        public FParticleDefinition definition;
        public float x;
        public float y;
        public float age;
        public Color color;
        public float scale;
        public float rotation;
    }

    private readonly int _maxParticleCount;
    private readonly List<Particle> _particles = new List<Particle>();

    public FParticleSystem(int maxParticleCount) : base()
    {
        _maxParticleCount = maxParticleCount;
    }

    public IReadOnlyList<Particle> particles
    {
        get { return _particles; }
    }

    /// <summary>Copies the definition, so it can be changed for the next particle; none is added past the count given.</summary>
    public void AddParticle(FParticleDefinition particleDefinition)
    {
        if (_particles.Count >= _maxParticleCount)
        {
            return;
        }
        Particle particle = new Particle { definition = particleDefinition.Copy(), x = particleDefinition.x, y = particleDefinition.y };
        Move(particle, 0f);
        _particles.Add(particle);
    }

    public override void Redraw(bool shouldForceDirty, bool shouldUpdateDepth)
    {
        for (int i = _particles.Count - 1; i >= 0; i--)
        {
            Particle particle = _particles[i];
            particle.age += Time.deltaTime;
            if (particle.age >= particle.definition.lifetime)
            {
                _particles.RemoveAt(i);
            }
            else
            {
                Move(particle, Time.deltaTime);
            }
        }
    }

    private static void Move(Particle particle, float deltaTime)
    {
        FParticleDefinition d = particle.definition;
        float t = particle.age / d.lifetime;
        particle.x += d.speedX * deltaTime;
        particle.y += d.speedY * deltaTime;
        particle.color = Color.Lerp(d.startColor, d.endColor, t);
        particle.scale = d.startScale + (d.endScale - d.startScale) * t;
        particle.rotation = d.startRotation + (d.endRotation - d.startRotation) * t;
    }
}
