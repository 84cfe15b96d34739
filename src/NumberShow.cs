/*
 * Builds a row of sprite children spelling either a single number or an equation (number,
 * operator, number, equals sign), left-aligned from this object's position. Each Create calls
 * Clear first, so only the latest row exists, and numberList holds every child created.
 */
using UnityEngine;
using System.Collections.Generic;

public class NumberItem
{
    public List<GameObject> numberList = new List<GameObject>();
}

public class NumberShow : MonoBehaviour {
    /// <summary>
    /// Indices 0 to 9 are digit sprites, and ADD, SUB, MUL, DIV and EQUAL index the operator
    /// sprites after them, so the array needs at least 15 entries.
    /// </summary>
    public Sprite[] numberSprite;
    public const int ADD = 10;
    public const int SUB = 11;
    public const int MUL = 12;
    public const int DIV = 13;
    public const int EQUAL = 14;

    List<GameObject> numberList = new List<GameObject>();
    public void Create(int number1,bool leftOrRight)
    {
        Clear();
        Vector3 baseP = transform.position;
        float width = 0;

        // Each character becomes a sprite index by subtracting '0', so number1 must be
        // non-negative.
        string strNumber = number1.ToString();
        for(int i=0;i<strNumber.Length;i++)
        {
            GameObject go = new GameObject();
            go.transform.parent = this.transform;
            // Each sprite uses the same left or right layer as the rest of the stage.
            StageUtils.SetLayer(leftOrRight, go);
            go.AddComponent<SpriteRenderer>();
            go.GetComponent<SpriteRenderer>().sprite=numberSprite[strNumber[i]-'0'];
            go.GetComponent<SpriteRenderer>().color = Color.white;
            numberList.Add(go);
            width += go.GetComponent<SpriteRenderer>().sprite.rect.width
                / go.GetComponent<SpriteRenderer>().sprite.pixelsPerUnit;
        }

        float scale = 1f;
        for (int i = 0; i < numberList.Count; i++)
        {
            numberList[i].transform.position = baseP;
            // Rotation is zeroed so the row reads flat even if the parent is turned.
            numberList[i].transform.eulerAngles = Vector3.zero;
            // Each step is the sprite's width in world units plus 4, because the +4 sits outside
            // the division. For example, a 32-pixel sprite at 16 pixels per unit advances by 6.
            baseP.x += numberList[i].GetComponent<SpriteRenderer>().sprite.rect.width*scale
                / numberList[i].GetComponent<SpriteRenderer>().sprite.pixelsPerUnit+4;
        }
    }
    /// <summary>
    /// Create(12, 3, ADD, side) produces five sprites: 1, 2, the add sign, 3 and the equals sign.
    /// </summary>
    public void Create(int number1,int number2,int op,bool leftOrRight)
    {
        Clear();
        Vector3 baseP = transform.position;
        float width = 0;

        string strNumber1 = number1.ToString();
        string strNumber2= number2.ToString();
        for(int i=0;i<strNumber1.Length;i++)
        {
            GameObject go = new GameObject();
            go.transform.parent = this.transform;
            StageUtils.SetLayer(leftOrRight, go);
            go.AddComponent<SpriteRenderer>();
            go.GetComponent<SpriteRenderer>().sprite=numberSprite[strNumber1[i]-'0'];
            go.GetComponent<SpriteRenderer>().color = Color.white;
            numberList.Add(go);
            width += go.GetComponent<SpriteRenderer>().sprite.rect.width;
        }
        {
            GameObject go = new GameObject();
            go.transform.parent = this.transform;
            StageUtils.SetLayer(leftOrRight, go);
            go.AddComponent<SpriteRenderer>();
            // op must be one of the operator constants.
            go.GetComponent<SpriteRenderer>().sprite=numberSprite[op];
            go.GetComponent<SpriteRenderer>().color = Color.white;
            numberList.Add(go);
            width += go.GetComponent<SpriteRenderer>().sprite.rect.width;
        }
        for(int i=0;i<strNumber2.Length;i++)
        {
            GameObject go = new GameObject();
            go.transform.parent = this.transform;
            StageUtils.SetLayer(leftOrRight, go);
            go.AddComponent<SpriteRenderer>();
            go.GetComponent<SpriteRenderer>().sprite=numberSprite[strNumber2[i]-'0'];
            go.GetComponent<SpriteRenderer>().color = Color.white;
            numberList.Add(go);
            width += go.GetComponent<SpriteRenderer>().sprite.rect.width;
        }
        {
            GameObject go = new GameObject();
            go.transform.parent = this.transform;
            StageUtils.SetLayer(leftOrRight, go);
            go.AddComponent<SpriteRenderer>();
            go.GetComponent<SpriteRenderer>().sprite=numberSprite[EQUAL];
            go.GetComponent<SpriteRenderer>().color = Color.white;
            numberList.Add(go);
            width += go.GetComponent<SpriteRenderer>().sprite.rect.width;
        }

        float scale = 1f;
        for (int i = 0; i < numberList.Count; i++)
        {
            numberList[i].transform.position = baseP;
            numberList[i].transform.eulerAngles = Vector3.zero;
            baseP.x += numberList[i].GetComponent<SpriteRenderer>().sprite.rect.width*scale
                / numberList[i].GetComponent<SpriteRenderer>().sprite.pixelsPerUnit+4;
        }
    }
    public void Clear()
    {
        for (int i = 0; i < numberList.Count; i++)
        {
            // The children are removed at the end of the frame, but the list is emptied at once,
            // so the next Create starts from an empty row.
            Object.DestroyObject(numberList[i]);
        }
        numberList.Clear();
    }
    // Use this for initialization
    void Awake()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
