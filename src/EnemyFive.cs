/*
 * Yellow enemy with a kill count of 3 that loops a three-image sprite animation. Its score caps
 * are copied from GMain, and it picks a random movement trait once, at construction.
 */
using UnityEngine;

public class EnemyFive : GSpriteEnemyGameObject {
	private static int numFrames = 3;
	public static int _life = 1;

	private float _center_x;

	private int _frameCount;
	private int _frameIndex;
	private FAtlasElement[] _frameElements;

	public float angle;
	public float radius = 75.0f;
	public bool eliminated = false;


	// Constructor
	public EnemyFive () : base("enemy5_10x10_1") {
		killCount = 3;

		maxScoreGroup = GMain.instance.maxEnemyFiveScoreGroup;
		maxScoreBreakout = GMain.instance.maxEnemyFiveScoreBreakout;
		maxScoreSpecial = GMain.instance.maxEnemyFiveScoreSpecial;
		speedX = 10.0f;
		speedY = 15.0f;
		color = GMain.instance.yellowTripper;
		// Chosen once per enemy. Subclass or movement code reads it later; nothing here changes
		// it.
		movementTrait = RXRandom.Range (1, 6);

		_frameElements = new FAtlasElement[numFrames];

		FAtlasManager atlasManager = Futile.atlasManager;
		_frameElements[0] = atlasManager.GetElementWithName("enemy5_10x10_1");
		_frameElements[1] = atlasManager.GetElementWithName("enemy5_10x10_2");
		_frameElements[2] = atlasManager.GetElementWithName("enemy5_10x10_3");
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
	/// Switches to the next image every tenth call. Frame 0 shows image 2, frame 10 image 3 and
	/// frame 20 image 1, so the first call already moves off image 1. Once eliminated is set the
	/// image freezes, but the counter keeps running.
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
