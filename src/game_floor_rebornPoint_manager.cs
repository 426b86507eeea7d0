using UnityEngine;

// 地板上的重生点 每个地板预设的子物体都带有它
public class game_floor_rebornPoint_manager : MonoBehaviour
{
    public int floor_index;     // 所在地板的下标
}
