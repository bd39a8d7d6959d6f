/*
 * Generates random floor layouts from weighted sprite choices and writes each one to a JSON file.
 * At start it builds cumulative weights, then runs Spawn and Save 51 times, naming the files 0 to
 * 50 through the input field. Spawn clears the old tiles and fills the inner grid. Each sprite
 * comes from GetFloorSprite, which also records the chosen entry's index in mapFloor, and Save
 * serializes those indexes.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;


public class FloorSpawn : MonoBehaviour
{
    public InputField inputField;
    public Transform FloorParent;
    int MapCol;
    int MapRow;
    [SerializeField] public List<FloorConfigure> ListFloor = new List<FloorConfigure>();
    float GridSize;
    float MapStartX;
    float MapStartY;
    public int WeightSum = 0;
    MapFloor mapFloor = new MapFloor();
    void Start()
    {
        MapCol = 13;
        MapRow = 13;
        GridSize = .66f;
        // Integer division centres the grid: with 13 columns and a size of 0.66, 13/2 is 6, so x
        // starts at -3.96 and column 6 lands on 0.
        MapStartX = -((MapCol / 2)) * GridSize;
        MapStartY = (MapRow / 2) * GridSize;
        for (int i = 0; i < ListFloor.Count; i++)
        {
            WeightSum += ListFloor[i].Weight;
            ListFloor[i].WeightBegin = WeightSum;
        }
        for (int i = 0; i <= 50; i++)
        {
            Spawn();
            inputField.text = i.ToString();
            Save();

        }
    }

    Vector3 GetPos(int row, int col)
    {
        return new Vector3(MapStartX + col * GridSize, MapStartY - row * GridSize, 0);
    }

    public void Spawn()
    {
        Clean();
        mapFloor.Clean();
        // Rows and columns 1 to 11 skip the outer ring, giving 121 tiles in row-major order, the
        // same order in which their indexes enter mapFloor.ListRes.
        for (int row = 1; row < MapRow - 1; row++)
        {
            for (int col = 1; col < MapCol - 1; col++)
            {
                GameObject obj = new GameObject();
                SpriteRenderer spriteRenderer = obj.AddComponent<SpriteRenderer>();
                spriteRenderer.sprite = GetFloorSprite();
                obj.transform.SetParent(FloorParent);
                obj.transform.localPosition = GetPos(row, col);
            }
        }
    }


    Sprite GetFloorSprite()
    {
        // WeightBegin holds running totals. With weights 3 and 1 they are 3 and 4, and the draw is
        // 0 to 3: 0 to 2 pick the first entry and 3 picks the second.
        int index = Random.Range(0, WeightSum);
        for (int i = 0; i < ListFloor.Count; i++)
        {
            if (index < ListFloor[i].WeightBegin)
            {
                mapFloor.ListRes.Add(i);
                return ListFloor[i].FloorSprite;
            }
        }
        return null;
    }

    void Clean()
    {
        for (int i = FloorParent.childCount - 1; i >= 0; i--)
        {
            Transform child = FloorParent.GetChild(i);
            // Detaching comes first because Destroy only takes effect later in the frame, and
            // Spawn runs many times within a single Start.
            child.SetParent(null);
            Destroy(child.gameObject);
        }
    }

    public void Save()
    {
        string FileName = inputField.text;
        string jsonStr = JsonUtility.ToJson(mapFloor);
        string path = Application.dataPath + "/Resources/FloorMap/" + FileName + ".json";

        File.WriteAllText(path, jsonStr);
    }
}
