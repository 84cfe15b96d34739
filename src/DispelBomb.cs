/*
 * Moves a bomb upward each frame until it lodges in a cell of one of the stage's lines. Init must
 * first supply the stage and column. Update then scans the stage's lines from the end of the list
 * toward its start to find where the bomb stops. Place writes the bomb into that line's grids
 * array and reparents it, so it moves with the line from then on. Active and Start only swap the
 * displayed texture.
 */
using UnityEngine;

using System.Collections.Generic;

public class DispelBomb : MonoBehaviour {

    public Texture normal;
    public Texture active;

    StageShootDispel stage;
    int grid;
    /// <summary>
    /// Once true, Update returns at once, so a placed bomb neither moves nor scans again.
    /// </summary>
    bool placed;

    const float speed = 400;

    public void Init(StageShootDispel stage, int grid) {
        this.stage = stage;
        this.grid = grid;
        this.placed = false;
    }

    public void Active() {
        GetComponent<Quad>().material.mainTexture = active;
    }

    void Start() {
        GetComponent<Quad>().material.mainTexture = normal;
    }

    void Place(StageShootDispel.Line line) {
        // Only an empty cell is claimed; if the cell is taken, placed stays false and the bomb
        // keeps flying and rescans next frame.
        if (line.grids[grid] == null) {
            line.grids[grid] = gameObject;
            placed = true;
            transform.parent = line.container.transform;
            // X is the cell centre in the line's local space; for example grid 2 with gridSize 40
            // gives 2*40+20 = 100.
            transform.localPosition = new Vector3(grid * stage.gridSize + stage.gridSize / 2, 0, 0);
        }
    }

    void Update() {
        if (placed) {
            return;
        }

        transform.position += new Vector3(0, Time.deltaTime * speed, 0);

        LinkedList<StageShootDispel.Line> lines = stage.lines;

        LinkedListNode<StageShootDispel.Line> node = lines.Last;
        LinkedListNode<StageShootDispel.Line> nextNode = null;
        bool blocked = false;
        while (node != null) {
            // The bomb counts as reaching a line once it rises above a point one gridSize below
            // that line's container.
            var curPos = node.Value.container.transform.position.y - stage.gridSize;
            if (transform.position.y > curPos) {
                if (node.Value.grids[grid] != null) { // hit obj
                    blocked = true;

                    // nextNode is the line checked just before, one step nearer the end of the
                    // list. Null means the blocking line is the last one, so a new line is
                    // appended at curPos to hold the bomb.
                    if (nextNode == null) {
                        StageShootDispel.Line line = stage.AddNewLineLast(curPos);
                        Place(line);
                    } else { // hit here
                        Place(nextNode.Value);
                    }

                    break;
                }
            }

            nextNode = node;
            node = node.Previous;

        }

        if (!blocked) {
            if (transform.position.y > stage.GetLinePos(0)) {
                var firstNode = lines.First;
                if (firstNode != null) {
                    Place(firstNode.Value);
                } else {
                    StageShootDispel.Line line = stage.AddNewLineLast(stage.GetLinePos(0));
                    Place(line);
                }
            }
        }

    }
}
