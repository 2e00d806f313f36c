/*
 * Holds static scores for four players and a game-over flag (1 once ended), shared by the scoring
 * scripts and kept across scene loads.
 */
using UnityEngine;

using UnityEngine.UI;

public class score_globals : MonoBehaviour {
  public static int p1score;
  public static int p2score;
  public static int p3score;
  public static int p4score;
  public static int endgameflag;

  void Start () {
  }
  void Update () {
  }
}
