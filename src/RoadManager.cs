/*
 * Builds a random road out of prefab tiles under this object, puts coins on some tiles and places
 * a toilet past the end. GenerateRoads places a start piece at the origin and then each tile
 * through GenerateNextRoad, which picks a prefab allowed by the current heading and moves the
 * shared lastX and lastY by one tile. SpawnEnd then closes the road. Start must run first, because
 * it creates the piece lists and sums the coin weights.
 */
using System.Collections.Generic;
using UnityEngine;
 
public class RoadManager: MonoBehaviour {
	public enum RoadDirection {
		Down,
		Left,
		Right
	}
	
	/// <summary>
	/// Heading of the last placed piece; it decides which prefabs may follow and which way the next
	/// piece is offset.
	/// </summary>
	public RoadDirection currentRoadDirection;
	
	public string[] roadPrefabNames = new string[]{
		"road_down_to_left",
		"road_down_to_right",
		"road_horizontal",
		"road_vertical",
		"road_left_to_down",
		"road_right_to_down"
	};
	/// <summary>
	/// Indices into roadPrefabNames, so the array order must stay in step with these values.
	/// </summary>
	private const int ROAD_DOWN_TO_LEFT = 0;
	private const int ROAD_DOWN_TO_RIGHT = 1;
	private const int ROAD_HORIZONTAL = 2;
	private const int ROAD_VERTICAL = 3;
	private const int ROAD_LEFT_TO_DOWN = 4;
	private const int ROAD_RIGHT_TO_DOWN = 5;
	
	/// <summary>
	/// Local position of the last placed piece; each new piece is placed 5.12 units from it along
	/// one axis.
	/// </summary>
	private float lastX = 0;
	private float lastY = 0;
	
	private List<GameObject> roadsGenerated;
	private List<GameObject> coinsGenerated;
	
	/// <summary>
	/// Weights for the coin roll, not percentages: each entry's chance is its value over
	/// probabilityTableSum, so 50 and 50 give even odds.
	/// </summary>
	private List<KeyValuePair<string, int>> probabilityTable = new List<KeyValuePair<string, int>>(){
		new KeyValuePair<string, int>("no coin", 50),
		new KeyValuePair<string, int>("one coin", 50)
	};
	private int probabilityTableSum = 0;
	
	// Start is called before the first frame update
	void Start() {
		roadsGenerated = new List<GameObject>();
		coinsGenerated = new List<GameObject>();
		// The total is summed only once, so GetCoinSpawnChance uses the table as it was at Start.
		foreach(KeyValuePair<string, int> pair in probabilityTable) {
			probabilityTableSum += pair.Value;
		}
	}
 
	// Update is called once per frame
	void Update() {
	}
	
	/* Generates a list of roads, including boarders and toilet
	@param pieces: total number of road pieces to generate
	*/
	public void GenerateRoads(int pieces) {
		// SpawnStart resets the heading and position, so each call builds a new road from the
		// origin; earlier pieces stay unless ClearRoads runs.
		SpawnStart();
		for(int i = 0; i<pieces; i++) {
			GameObject road = GenerateNextRoad(i);
			// Coins are rolled only for generated pieces, never for the start, closing or ending
			// pieces.
			SpawnCoin(road);
		}
		SpawnEnd();
	}
	
	/* Destroy all roads that's currently generated */
	public void ClearRoads() {
		// Coins are children of road pieces, so destroying the roads also destroys them and the
		// coin list only needs clearing; the toilet is not in the list and is kept.
		for(int i = roadsGenerated.Count - 1; i >= 0; i--) {
			GameObject road = roadsGenerated[i];
			Destroy(road);
		}
		roadsGenerated.Clear();
		coinsGenerated.Clear();
	}
	
	/* Spawn the starting road piece prefab*/
	public void SpawnStart() {
		GameObject startingPiece = Instantiate(Resources.Load("prefabs/starting_piece") as GameObject);
		startingPiece.transform.localPosition = Vector2.zero;
		startingPiece.transform.parent = this.gameObject.transform;
		currentRoadDirection = RoadDirection.Down; // Sets last road piece direction to Down
		// Resetting to the origin makes the first generated piece's offset count from the start
		// piece.
		lastX = 0;
		lastY = 0;
		roadsGenerated.Add(startingPiece);
	}
	
	private void ClearCoins() {
		
		// Removes only the coins and leaves the roads in place, so RespawnCoins can roll new ones
		// on the same track.
		for(int i = 0; i<coinsGenerated.Count; i++) {
			GameObject coin = coinsGenerated[i];
			Destroy(coin);
		}
		coinsGenerated.Clear();
	}
	
	private void RespawnCoins() {
		// starting position is 0
		// last one is end point, so we should minus 1
		for(int i = 1; i<roadsGenerated.Count - 1; i++) {
			GameObject road = roadsGenerated[i];
			SpawnCoin(road);
		}
	}
	
	/*Spawn coins on roads based on probability*/
	private void SpawnCoin(GameObject road){
		// A coin is placed only on a "one coin" roll; any other result, including an empty one,
		// places nothing.
		string coinSpawnChance = GetCoinSpawnChance();
		if(coinSpawnChance == "one coin"){
			// The piece needs at least two EdgeCollider2D components and a PolygonCollider2D: the
			// edges bound the sampling box and the polygon is the area each point is tested
			// against.
			EdgeCollider2D[] colliders = road.GetComponents<EdgeCollider2D>();
			PolygonCollider2D collider = road.GetComponent<PolygonCollider2D>();
			
			Vector2 worldRelativePosition = road.transform.position;
			
			Vector2 colliderMaxPoint = colliders[0].bounds.max;
			Vector2 colliderMinPoint = colliders[1].bounds.min;
			// Comparing names works because GenerateNextRoad sets each piece's name to its bare
			// prefab name, without the "(Clone)" suffix Instantiate adds. Straight pieces span
			// from the first edge's max to the second edge's min, and curves use only the second
			// edge's bounds.
			if(road.name == "road_horizontal" || road.name == "road_vertical") {
				colliderMaxPoint = colliders[0].bounds.max;
				colliderMinPoint = colliders[1].bounds.min;
			}
			else if(road.name == "road_down_to_left" || road.name == "road_down_to_right" || road.name == "road_left_to_down" || road.name == "road_right_to_down") {
				colliderMaxPoint = colliders[1].bounds.max;
				colliderMinPoint = colliders[1].bounds.min;
			}
			
			float colliderMaxPointX = colliderMaxPoint.x;
			float colliderMaxPointY = colliderMaxPoint.y;
			float colliderMinPointX = colliderMinPoint.x;
			float colliderMinPointY = colliderMinPoint.y;
			
			// The float overload of Random.Range can return either end of the range.
			float x = Random.Range(colliderMinPointX, colliderMaxPointX);
			float y = Random.Range(colliderMinPointY, colliderMaxPointY);
			
			// Rejection sampling: new points are drawn until one lies inside the polygon collider,
			// and after 1001 redraws the last point is used even if it is outside.
			int safeGuard = 0;
			while(!collider.OverlapPoint(new Vector2(x, y)) && safeGuard <= 1000) {
				safeGuard++;
				x = Random.Range(colliderMinPointX, colliderMaxPointX);
				y = Random.Range(colliderMinPointY, colliderMaxPointY);
			}
			
			GameObject coin = Instantiate(Resources.Load("prefabs/coin") as GameObject);
			// Parenting the coin to its road ties the coin's lifetime to that piece.
			coin.transform.parent = road.transform;
			coin.transform.position = new Vector3(x, y, 0);
			coinsGenerated.Add(coin);
		}
	}
	
	/* Generate the road prefab and set lastRoad position and other necessary info
	@param piece: piece index
	*/
	private GameObject GenerateNextRoad(int piece) {
		RoadDirection nextRoadDirection = RoadDirection.Down;
		List<string> prefabNames = new List<string>();
		
		// If is first piece, select from two directions
		if(piece == 0) {
			prefabNames.Add(roadPrefabNames[ROAD_DOWN_TO_LEFT]);
			prefabNames.Add(roadPrefabNames[ROAD_DOWN_TO_RIGHT]);
		}
		else {
			// Only pieces that keep the road connected are offered: heading Down allows straight
			// or a turn, and heading sideways allows straight or a turn back Down, so the road
			// never heads up.
			switch(currentRoadDirection) {
				case RoadDirection.Down:
					prefabNames.Add(roadPrefabNames[ROAD_VERTICAL]);
					prefabNames.Add(roadPrefabNames[ROAD_DOWN_TO_LEFT]);
					prefabNames.Add(roadPrefabNames[ROAD_DOWN_TO_RIGHT]);
					break;
				case RoadDirection.Left:
					prefabNames.Add(roadPrefabNames[ROAD_HORIZONTAL]);
					prefabNames.Add(roadPrefabNames[ROAD_LEFT_TO_DOWN]);
					break;
				case RoadDirection.Right:
					prefabNames.Add(roadPrefabNames[ROAD_HORIZONTAL]);
					prefabNames.Add(roadPrefabNames[ROAD_RIGHT_TO_DOWN]);
					break;
			}
		}
		
		int length = prefabNames.Count;
		// The int overload excludes the upper bound, giving an index from 0 to Count-1.
		int nextIndex = UnityEngine.Random.Range(0, length);
		Debug.Log("next index is: " + nextIndex);
		
		string prefabName = prefabNames[nextIndex];
		// The offset follows the heading the road arrived with, and nextRoadDirection takes the
		// piece's exit. Example from (0,0) heading Down: road_down_to_right goes to (0,-5.12)
		// heading Right, road_horizontal goes to (5.12,-5.12), and road_right_to_down goes to
		// (10.24,-5.12) heading Down again.
		float nextX = lastX;
		float nextY = lastY;
		if(prefabName == "road_horizontal" && currentRoadDirection == RoadDirection.Left) {
			nextRoadDirection = RoadDirection.Left;
			nextX = lastX - 5.12f;
		}
		else if (prefabName == "road_horizontal" && currentRoadDirection == RoadDirection.Right) {
			nextRoadDirection = RoadDirection.Right;
			nextX = lastX  + 5.12f;
		}
		else if(prefabName == "road_down_to_right") {
			nextRoadDirection = RoadDirection.Right;
			nextY = lastY - 5.12f;
		}
		else if(prefabName == "road_down_to_left") {
			nextRoadDirection = RoadDirection.Left;
			nextY = lastY - 5.12f;
		}
		else if(prefabName == "road_vertical") {
			nextRoadDirection = RoadDirection.Down;
			nextY = lastY - 5.12f;
		}
		else if(prefabName == "road_left_to_down") {
			nextRoadDirection = RoadDirection.Down;
			nextX = lastX - 5.12f;
		}
		else if(prefabName == "road_right_to_down") {
			nextRoadDirection = RoadDirection.Down;
			nextX = lastX  + 5.12f;
		}
		
		GameObject roadPiece = Instantiate(Resources.Load("prefabs/" + prefabName) as GameObject);
		roadPiece.transform.parent = this.gameObject.transform;
		roadPiece.transform.localPosition = new Vector2(nextX, nextY);
		// SpawnCoin matches on this plain name.
		roadPiece.name = prefabName;
		

		currentRoadDirection = nextRoadDirection; // update road direction
		lastX = nextX; // update last position x
		lastY = nextY; // update last position y
		roadsGenerated.Add(roadPiece);
		return roadPiece;
	}
	
	public GameObject _toilet{get; private set;}
	
	/* Spawn the last road piece, the ending piece and the toilet*/
	private void SpawnEnd() {
		// The closing piece turns any heading back to Down, so the ending piece can sit straight
		// below it.
		string lastPrefabName = string.Empty;
		float finalX = lastX;
		float finalY = lastY;
		
		bool noPointRoad = false;
		switch(currentRoadDirection) {
			case RoadDirection.Down:
				lastPrefabName = "road_vertical";
				finalY = lastY - 5.12f;
				break;
			case RoadDirection.Left:
				lastPrefabName = "road_left_to_down";
				finalX = lastX - 5.12f;
				break;
			case RoadDirection.Right:
				lastPrefabName = "road_right_to_down";
				finalX = lastX + 5.12f;
				break;
		}
		
		if(!noPointRoad) {
			GameObject lastRoadPiece = Instantiate(Resources.Load("prefabs/" + lastPrefabName) as GameObject);
			lastRoadPiece.transform.parent = this.gameObject.transform;
			lastRoadPiece.transform.localPosition = new Vector2(finalX, finalY);
			lastRoadPiece.name = lastPrefabName;
			roadsGenerated.Add(lastRoadPiece);
		}
		
		// ending road piece
		GameObject endRoadPiece = Instantiate(Resources.Load("prefabs/ending_piece") as GameObject);
		endRoadPiece.transform.parent = this.gameObject.transform;
		// 10 / 2.0f puts the ending piece 5 units below the closing piece; the toilet target is
		// 5.12 below the closing piece, before GenerateToilet adds its own offsets.
		endRoadPiece.transform.localPosition = new Vector2(finalX, finalY - 10 / 2.0f);
		roadsGenerated.Add(endRoadPiece);

		
		GenerateToilet(finalX, finalY - 5.12f);
	}
	
	private void GenerateToilet(float finalX, float finalY) {
		// instantiate toilet
		if(_toilet == null) {
			_toilet = Instantiate(Resources.Load("prefabs/toilet") as GameObject);
		}
		// Example: a closing piece at y = -20.48 passes finalY = -25.6 here, which puts the toilet
		// at y = -31.39.
		_toilet.transform.localPosition = new Vector2(finalX - 0.05f, finalY - 5.79f);
		_toilet.transform.localScale = new Vector2(0.5f, 0.5f);
		_toilet.name = "toilet";
	}
	
	/* Gets the probability of a spawn */
	private string GetCoinSpawnChance() {
		string result = string.Empty;
		// Walks the running total of weights. With 50/50 the roll is 0 to 99: rolls 0 to 49 stop
		// at "no coin" (50 > roll) and 50 to 99 stop at "one coin" (100 > roll). If no entry
		// passes, as with all-zero weights, the result stays empty.
		int randomNumber = Random.Range(0, probabilityTableSum);
		int counter = 0;
		
		foreach(KeyValuePair<string, int> pair in probabilityTable) {
			counter += pair.Value;
			if(counter > randomNumber) {
				result = pair.Key;
				break;
			}
		}
		return result;
	}
}
