/*
 * Runs a snake game on a 30 by 30 grid of 8-unit cells, stepping once per tickTime seconds and
 * steering from four on-screen buttons. The linked list holds the body head first; each step
 * either grows a new head onto the apple or recycles the tail node as the new head. Leaving the
 * grid, running into the body or missing the apple deadline clears live, which StageSnake polls.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class Snake : MonoBehaviour
{
	private class SnakeNode
	{
		public SpriteRenderer spriteRenderer;
		public int x, y;
		public void SetPosition()
		{
			// Offset by half a cell: x = 2 gives 4 + 8·2 = 20.
			spriteRenderer.transform.localPosition = new Vector3(4 + gridSize * x, 4 + gridSize * y, 0);
		}
	}
	
	public enum Dir
	{
		Up,
		Down,
		Left,
		Right,
		None
	}
	
	private const int gridSize = 8;
	private const int gridWidth = 30;
	private const int gridHeight = 30;

	public Sprite snakeHeadSprite;
	public Sprite snakeBodySprite;
	public Sprite[] appleSprite;
	
	private bool leftOrRight;
	public ClickButton buttonLeft, buttonRight, buttonUp, buttonDown;
	
	[HideInInspector]
	public Dir dir = Dir.Right;
	private Dir dirInput = Dir.None;

	public bool live
	{
		get;
		private set;
	}
	private int[,] grid = new int[gridWidth, gridHeight];
	/// <summary>
	/// First node is the head, last is the tail.
	/// </summary>
	private LinkedList<SnakeNode> nodes = new LinkedList<SnakeNode>();
	
	private SnakeNode appleNode = new SnakeNode();
	private bool noAppleMode;
	private float appleTimer;
	private float appleTime;
	
	private bool startGame;

	private float tickTime;
	private float tickTimer;

	private StageSnake stage;

	private GameObject effect;
	
	/// <summary>
	/// Rotation 0 is used for moving Down; the other directions turn the head sprite in 90° steps.
	/// </summary>
	private void HeadDir(SpriteRenderer r)
	{
		if(dir == Dir.Up)
		{
			r.transform.localEulerAngles = new Vector3 (0, 0, 180);
		}
		else if(dir == Dir.Down)
		{
			r.transform.localEulerAngles = new Vector3 (0, 0, 0);
		}
		else if(dir == Dir.Right)
		{
			r.transform.localEulerAngles = new Vector3 (0, 0, 90);
		}
		else if(dir == Dir.Left)
		{
			r.transform.localEulerAngles = new Vector3 (0, 0, 270);
		}
	}
	
	/// <summary>
	/// Past 30·24 = 720 nodes the apple object is destroyed and no-apple mode begins; otherwise
	/// random cells are tried up to 1000 times, and if every try lands on the snake the apple keeps
	/// its previous cell.
	/// </summary>
	private void CreateApple()
	{
		if(nodes.Count > 30 * 24)
		{
			noAppleMode = true;
			if(appleNode != null)
			{
				DestroyObject(appleNode.spriteRenderer.gameObject);
				appleNode = null;
			}
			return;
		}
		
		int loopLimit = 1000;
		while(true)
		{
			int x = Random.Range(0, gridWidth);
			int y = Random.Range(0, gridHeight);
			
			bool isSnake = false;
			for(var it = nodes.First;it != null;it = it.Next)
			{
				if(x == it.Value.x && y == it.Value.y)
				{
					isSnake = true;
					break;
				}
			}
			if(!isSnake)
			{
				appleNode.x = x;
				appleNode.y = y;
				appleNode.SetPosition();
				appleNode.spriteRenderer.sprite = appleSprite[0];
				break;
			}
				
			loopLimit--;
			if(loopLimit <= 0)
				break;
		}
		
		// The deadline grows with length: 0.5 s ticks and 10 nodes give 0.5·(80 + 5) = 42.5 s.
		appleTime = tickTime * (80 + nodes.Count / 2);
		appleTimer = appleTime;
	}
	
	void Update()
	{
		if(startGame == false)
			return;
		
		bool up = buttonUp.GetClickEvent();
		bool down = buttonDown.GetClickEvent();
		bool right = buttonRight.GetClickEvent();
		bool left = buttonLeft.GetClickEvent();
		
		// Buttons are checked right, left, up, down, so when several fire in one frame the later
		// one wins; the choice only takes effect at the next tick.
		if(right)
		{
			dirInput = Dir.Right;
		}
		if(left)
		{
			dirInput = Dir.Left;
		}
		if(up)
		{
			dirInput = Dir.Up;
		}
		if(down)
		{
			dirInput = Dir.Down;
		}
		
		tickTimer -= Time.deltaTime;
		if(tickTimer <= 0)
		{
			// Adding tickTime instead of resetting keeps the cadence steady when a frame
			// overshoots.
			tickTimer += tickTime;
			Debug.Log(Time.time.ToString("f3"));
			UpdateTick();
		}
		
		if(noAppleMode == false)
		{
			appleTimer -= Time.deltaTime;
			if(appleTimer < 0)
			{
				// An expired apple deadline kills the snake even between ticks.
				live = false;
			}
			
			// The countdown shows only in the last 10 seconds: 7.2 s left gives index 8, while
			// 10.5 s (ceiling 11) or an expired timer gives index 0, so appleSprite needs 11
			// entries.
			int secondsLeft = Mathf.CeilToInt(appleTimer);
			if(secondsLeft <= 0 || secondsLeft >= 11)
				secondsLeft = 0;
			appleNode.spriteRenderer.sprite = appleSprite[secondsLeft];
		}
	}

	/// <summary>
	/// Places the death effect halfway between the cell the head tried to enter and the previous
	/// head cell: (5,30) and (5,29) give (5, 29.5), drawn in front at z = −1.
	/// </summary>
	void _Effect(int x, int y, int xo, int yo)
	{
		
		Vector3 pos = new Vector3((x + xo)*0.5f , (y + yo)*0.5f , -1);
		
		
		Vector3 realPos = new Vector3(4 + gridSize * pos.x, 4 + gridSize * pos.y, -1);
		
		effect = Instantiate(stage.dieEffect);
		StageUtils.SetLayer(leftOrRight, effect);
		effect.transform.parent = transform;
		effect.transform.localPosition = realPos;

		SoundCtrl.instance.PlaySquish();
	}

	/// <summary>
	/// tickTime is stored before the apple is placed because the apple deadline uses it, and the
	/// snake is built first so the apple avoids its cells.
	/// </summary>
	public void Init(StageSnake stage, bool leftOrRight, float tickTime)
	{
		this.stage = stage;
		this.leftOrRight = leftOrRight;
		
		live = true;
		this.tickTime = tickTime;
		_NewSnake(10);
		GameObject appleObject = new GameObject();
		appleNode.spriteRenderer = appleObject.AddComponent<SpriteRenderer>();
		appleObject.GetComponent<SpriteRenderer>().color = new Color(1f, 0.6666667f, 0f);
		StageUtils.SetLayer(leftOrRight, appleObject);

		appleObject.transform.parent = transform;
		appleObject.transform.name = "Apple";
		CreateApple();
		
		StageUtils.SetLayer(leftOrRight, buttonUp.gameObject);
		StageUtils.SetLayer(leftOrRight, buttonDown.gameObject);
		StageUtils.SetLayer(leftOrRight, buttonLeft.gameObject);
		StageUtils.SetLayer(leftOrRight, buttonRight.gameObject);
	}
	
	public void SetTick(float newTickTime)
	{
		tickTime = newTickTime;
	}

	public void StartGame()
	{
		startGame = true;
		
		// The first step comes one full tick after the game starts.
		tickTimer = tickTime;
	}
	
	public void StopGame()
	{
		startGame = false;
	}
	
	private void UpdateTick()
	{
		if(live == false)
			return;
		
		var head = nodes.First.Value;
		head.spriteRenderer.sprite = snakeBodySprite;

		var tail = nodes.Last.Value;
		int newX = head.x;
		int newY = head.y;

		// Only right-angle turns are accepted, so pressing the opposite direction cannot reverse
		// the snake into itself.
		if(dir == Dir.Up || dir == Dir.Down)
		{
			if(dirInput == Dir.Right)
			{
				dir = Dir.Right;
			}
			else if(dirInput == Dir.Left)
			{
				dir = Dir.Left;
			}
		}
		else if(dir == Dir.Left || dir == Dir.Right)
		{
			if(dirInput == Dir.Up)
			{
				dir = Dir.Up;
			}
			else if(dirInput == Dir.Down)
			{
				dir = Dir.Down;
			}
		}
		
		// Input is consumed each tick, so one press steers at most one step.
		dirInput = Dir.None;
		
		if(dir == Dir.Up)
		{
			newY += 1;
		}
		else if(dir == Dir.Down)
		{
			newY -= 1;
		}
		else if(dir == Dir.Right)
		{
			newX += 1;
		}
		else if(dir == Dir.Left)
		{
			newX -= 1;
		}
		
		// Eating adds a fresh head without moving the tail, so the snake grows by one.
		if(noAppleMode == false && newX == appleNode.x && newY == appleNode.y)
		{
			var newHead = new SnakeNode();
			newHead.x = newX;
			newHead.y = newY;
			
			GameObject go = new GameObject();
			newHead.spriteRenderer = go.AddComponent<SpriteRenderer>();
			StageUtils.SetLayer(leftOrRight, go);

			go.transform.parent = transform;
			go.transform.name = "Node";

			newHead.spriteRenderer.sprite = snakeHeadSprite;
			newHead.SetPosition();
			HeadDir(newHead.spriteRenderer);
			nodes.AddFirst(newHead);
			
			CreateApple();
			SoundCtrl.instance.PlayRight();

			return;
		}
		
		// On an ordinary step the tail node is reused as the new head, so no objects are created.
		tail.x = newX;
		tail.y = newY;
		tail.spriteRenderer.sprite = snakeHeadSprite;

		// On a wall hit the node keeps its list place and old screen position; only its
		// coordinates and sprite change.
		if(tail.x >= gridWidth || tail.x < 0)
		{
			live = false;
			_Effect(tail.x, tail.y, head.x, head.y);
			return;
		}
		if(tail.y >= gridHeight || tail.y < 0)
		{
			live = false;
			_Effect(tail.x, tail.y, head.x, head.y);
			return;
		}
		
		// The tail leaves the list before the self-check, so moving into the cell it is vacating
		// is allowed.
		nodes.RemoveLast();

		for(var node = nodes.First;node != null;node = node.Next)
		{
			if(node.Value.x == tail.x && node.Value.y == tail.y)
			{
				// Putting the node back keeps the list length that Respawn rebuilds from.
				nodes.AddLast(tail);
				live = false;
				_Effect(tail.x, tail.y, head.x, head.y);
				return;
			}
		}
		
		tail.SetPosition();
		nodes.AddFirst(tail);
		
		HeadDir(tail.spriteRenderer);
	}
	
	/// <summary>
	/// Destroys old Node children, then lays the body out from (20,16) heading left, wrapping down
	/// a row at x = 9 and again at x = 20, stopping if it runs below row 0. Ten nodes fill x =
	/// 20..11 in row 16; an eleventh goes to (10,16), a twelfth to (9,16) and a thirteenth to
	/// (9,15).
	/// </summary>
	private void _NewSnake(int length)
	{
		int currentLength = 0;
		for(int i = 0;i < transform.childCount;++i)
		{
			if(transform.GetChild(i).name == "Node")
				DestroyObject(transform.GetChild(i).gameObject);
		}
		nodes.Clear();
		int x = gridWidth - 10;
		int y = gridHeight - 14;
		int moveX = -1;
    	while(currentLength < length)
    	{
			SnakeNode node = new SnakeNode();
			node.x = x;
			node.y = y;
			
			GameObject go = new GameObject();
			node.spriteRenderer = go.AddComponent<SpriteRenderer>();
			if(currentLength == 0)
			{
				node.spriteRenderer.sprite = snakeHeadSprite;
				HeadDir(node.spriteRenderer);
			}
			else
			{
				node.spriteRenderer.sprite = snakeBodySprite;
			}
			StageUtils.SetLayer(leftOrRight, go);

			go.transform.parent = transform;
			go.transform.name = "Node";
			
			node.SetPosition();
			nodes.AddLast(node);
			
			currentLength++;
			x += moveX;
			
			if(moveX > 0 && x > gridWidth - 10)
			{
				x = gridWidth - 10;
				y--;
				moveX = -moveX;
			}
			else if(x < 9 && moveX < 0)
			{
				x = 9;
				y--;
				moveX = -moveX;
			}
			
			if(y < 0)
				break;
		}
		
		dir = Dir.Right;
		dirInput = Dir.None;
	}

	/// <summary>
	/// Rebuilds a snake of the length it had at death in the start layout, then places a new apple.
	/// </summary>
	public void Respawn()
	{
		live = true;
		_NewSnake(nodes.Count);
		CreateApple();
		if(effect != null)
		{
			DestroyObject(effect);
		}
	}
}
