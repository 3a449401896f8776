/*
 * Burnt-orange enemy with a kill count of 2 that alternates between two sprite images. It takes
 * its score caps from GMain and a random movement trait at construction.
 */
using UnityEngine;

public class EnemyFour : GSpriteEnemyGameObject {
	private static int numFrames = 2;
	public static int _life = 1;

	private float _center_x;

	private int _frameCount;
	private int _frameIndex;
	private FAtlasElement[] _frameElements;

	public float angle;
	public float radius = 75.0f;
	public bool eliminated = false;


	// Constructor
	public EnemyFour () : base("enemy4_10x10_1") {
		killCount = 2;

		maxScoreGroup = GMain.instance.maxEnemyFourScoreGroup;
		maxScoreBreakout = GMain.instance.maxEnemyFourScoreBreakout;
		maxScoreSpecial = GMain.instance.maxEnemyFourScoreSpecial;

		speedX = 10.0f;
		speedY = 15.0f;
		color = GMain.instance.burntOrange;
		// Picked once per enemy and never changed in this class.
		movementTrait = RXRandom.Range (1, 6);

		_frameElements = new FAtlasElement[numFrames];

		FAtlasManager atlasManager = Futile.atlasManager;
		_frameElements[0] = atlasManager.GetElementWithName("enemy4_10x10_1");
		_frameElements[1] = atlasManager.GetElementWithName("enemy4_10x10_2");
	}

	public float center_x {
		get {
			return _center_x;
		}
		set {
			_center_x = value;
		}
	}

	/// <summary>
	/// Flips between the two images every tenth call. Frame 0 shows image 2, frame 10 image 1,
	/// frame 20 image 2. After eliminated is set the image stays fixed, while the counter still
	/// advances.
	/// </summary>
	public override void Redraw (bool shouldforceDirty, bool shouldUpdateDepth) {
		if(!eliminated) {
			if(_frameCount % 10 == 0) {
				_frameIndex = (_frameIndex + 1) % numFrames;
				element = _frameElements[_frameIndex];
			}
		}
		_frameCount += 1;
		base.Redraw (shouldforceDirty, shouldUpdateDepth);
	}
}
