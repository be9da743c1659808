using UnityEngine;
using System.Collections.Generic;

namespace ChaseSequence
{
	/// <summary>
	/// Spawns obstacle waves at its position, one every waveSpacing units run, picked at random from
	/// the current difficulty level, and moves them left toward the runners at the chase speed.
	/// </summary>
	public class ChaseWaveSpawner : MonoBehaviour
	{
		[System.Serializable]
		public class DifficultyLevel
		{
			public GameObject[] waves;
		}
		
		public static ChaseWaveSpawner instance { get; private set; }
		
		public DifficultyLevel[] difficultyLevels;
		public int difficulty;
		public float waveSpacing = 8.0f;
		public float despawnX = -20.0f;
		
		float distanceSinceWave;
		List<Transform> activeWaves = new List<Transform>();
		
		void Awake ()
		{
			instance = this;
		}
		
		public void SetDifficulty (int level)
		{
			difficulty = level;
		}
		
		void Update ()
		{
			float step = ChaseSpeedController.instance.speed * Time.deltaTime;
			
			distanceSinceWave += step;
			if (distanceSinceWave >= waveSpacing) {
				distanceSinceWave = 0;
				GameObject[] waves = difficultyLevels[difficulty].waves;
				GameObject wave = (GameObject)Instantiate (waves[Random.Range (0, waves.Length)], transform.position, Quaternion.identity);
				activeWaves.Add (wave.transform);
			}
			
			for (int i = activeWaves.Count - 1; i >= 0; i--) {
				activeWaves[i].position += Vector3.left * step;
				if (activeWaves[i].position.x < despawnX) {
					Destroy (activeWaves[i].gameObject);
					activeWaves.RemoveAt (i);
				}
			}
		}
	}
}
