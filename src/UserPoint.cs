/*
 * Data shape for a user's point record: its ids plus two point totals.
 */
using UnityEngine;
//ユーザーのポイントAPI電文
public class UserPoint {
    public int user_point;
    public string user_id;
    public int id;
    public int user_game_point;
}
