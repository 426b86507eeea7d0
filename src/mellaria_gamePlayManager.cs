/*
 * Builds a chain of floor pieces for the scene by instantiating prefabs from sixteen arrays, each
 * array being one level, and joining levels end to end. Start and gameReStart reset the counters
 * and call mapUpdate_gameStart, which picks a level and lays out its first seven floors. After
 * that, a call to mapUpdate_gamePlay adds one floor, moves on to a new random level once the
 * current one is used up, and destroys the oldest floor once enough exist. Three counters steer
 * this: prefab_floor_created_total_n counts floors made, prefab_floor_created_previous_n marks
 * where the current level began, and level_length is the running total at which the current level
 * ends.
 */
using System.Collections;
using UnityEngine;

public class mellaria_gamePlayManager : MonoBehaviour
{
    public GameObject mainCamera;           // 场景照相机
    /// <summary>
    /// Taken from mainCamera in Start; gameReStart uses it to switch to the main menu music.
    /// </summary>
    private mellaria_gameMusic mellaria_gameMusic_script;   // 游戏音乐脚本   
    /// <summary>
    /// Counts levels started: one for the first level in mapUpdate_gameStart, plus one each time
    /// mapUpdate_gamePlay chains a new level.
    /// </summary>
    public int level_alreadyCreateNum;      // 已经创建的层级数量
    private GameObject mellaria_unitychan;      // 主角
    private Rigidbody chan_rigidbody;       // 主角上的刚体
    public int floor_index_unitychan;       // 主角碰撞的地板，为其自身的下标


    /// <summary>
    /// Floors are added in creation order, so a floor's list index equals the floor_index stamped
    /// on it. mapUpdate_gamePlay destroys floors without removing their entries, and only
    /// gameReStart clears the list.
    /// </summary>
    public ArrayList prefab_floor_gameObjects;  // 所有创建的地板集合
    public int prefab_floor_totalNum;           // 所有预设地板的总数量
    // 第一关
    public GameObject[] prefab_floor_level_1;
    // 第二关
    public GameObject[] prefab_floor_level_2;
    // 第三关
    public GameObject[] prefab_floor_level_3;
    // 第四关
    public GameObject[] prefab_floor_level_4;
    // 第五关
    public GameObject[] prefab_floor_level_5;
    // 第六关
    public GameObject[] prefab_floor_level_6;
    // 第七关
    public GameObject[] prefab_floor_level_7;
    // 第八关
    public GameObject[] prefab_floor_level_8;
    // 第九关
    public GameObject[] prefab_floor_level_9;
    // 第十关
    public GameObject[] prefab_floor_level_10;
    // 第十一关
    public GameObject[] prefab_floor_level_11;
    // 第十二关
    public GameObject[] prefab_floor_level_12;
    // 第十三关
    public GameObject[] prefab_floor_level_13;
    // 第十四关
    public GameObject[] prefab_floor_level_14;
    // 第十五关
    public GameObject[] prefab_floor_level_15;
    // 训练关卡
    public GameObject[] prefab_floor_level_16;

    /// <summary>
    /// Added to every prefab's own position when it is placed. It is zero for the first level and
    /// then the world position of the previous level's last floor, so prefab positions act as
    /// offsets from the start of their level.
    /// </summary>
    private Vector3 prefab_floor_position_beginning;    // 地板开始创建的位置变量 用来叠加 
    /// <summary>
    /// Updated after every instantiation; mapUpdate_gamePlay copies it into
    /// prefab_floor_position_beginning when it starts a new level.
    /// </summary>
    private Vector3 prefab_floor_position_last;         // 地板开始创建的位置变量 用来叠加 
    /// <summary>
    /// Besides the number of floors laid at the start, it is part of the destroy threshold in
    /// mapUpdate_gamePlay.
    /// </summary>
    private int preparedFloor_n;                        // 游戏开始时预先创建次数
    /// <summary>
    /// Also equals the next list index and the floor_index the next floor receives.
    /// </summary>
    private int prefab_floor_created_total_n;           // 所有创建的方块
    /// <summary>
    /// The value of prefab_floor_created_total_n when the current level began; subtracting it gives
    /// the position inside the current prefab array.
    /// </summary>
    private int prefab_floor_created_previous_n;       
    /// <summary>
    /// Floors are destroyed oldest first, so this is also the list index of the oldest floor not
    /// yet destroyed.
    /// </summary>
    private int prefab_floor_destroyed_n;               // 所有被摧毁的方块
    /// <summary>
    /// 0 to 14 select the arrays prefab_floor_level_1 to prefab_floor_level_15, and 15 selects
    /// prefab_floor_level_16; the array number is always the index plus one.
    /// </summary>
    private int level_index;                            // 关卡下标
    /// <summary>
    /// Cumulative rather than per level: it is the total floor count at which the current level
    /// ends, as built up by level_length_update.
    /// </summary>
    private int level_length;                           // 当前关卡的长度
    /// <summary>
    /// Only the position is saved; gameReStart resets the rotation to zero instead of restoring
    /// one.
    /// </summary>
    private Vector3 chan_original_position;             // 主角最初位置


    // Start is called before the first frame update
    void Start()
    {
        level_index = 0;
        level_length = 0;
        level_alreadyCreateNum = 0;     // 初始创建的层数
        
        // Must exist before mapUpdate_gameStart, which adds every new floor to it.
        prefab_floor_gameObjects = new ArrayList();

        // PlayerPrefs keeps values between sessions, so every start overwrites any saved value
        // with 1.
        PlayerPrefs.SetInt("playerLife",1);         // 角色拥有的次数
        preparedFloor_n = 7;                        // 游戏开始时提前准备的层数
        prefab_floor_created_total_n = 0;
        prefab_floor_created_previous_n = 0;
        prefab_floor_destroyed_n = 0;
        prefab_floor_position_beginning = new Vector3(0, 0, 0);
        prefab_floor_position_last = new Vector3(0, 0, 0);

        // 角色初始位置
        mellaria_unitychan = GameObject.Find("mellaria_unitychan");
        // Captured once here so that gameReStart can put the character back. The scene needs an
        // object named exactly mellaria_unitychan, or this line throws.
        chan_original_position = mellaria_unitychan.transform.position;
        // 获取刚体
        chan_rigidbody = mellaria_unitychan.gameObject.GetComponent<Rigidbody>();
        // 获取脚本
        mellaria_gameMusic_script = mainCamera.GetComponent<mellaria_gameMusic>();


        // Runs last, because it relies on the counters, the offset and the list set up above.
        mapUpdate_gameStart();          // 预先创建预设的方块个数
    }



    // 游戏重新开始 销毁所有的地板地图 新建地图
    public void gameReStart() {

        // 重置关卡下标
        level_index = 0;
        // level_length must return to zero because level_length_update only adds to it.
        level_length = 0;
        level_alreadyCreateNum = 0;
        // 销毁所有的地板
        for (int i = 0; i < prefab_floor_gameObjects.Count; i++) {
            // Walks the whole list, which still holds the entries of floors that
            // mapUpdate_gamePlay has already destroyed.
            GameObject gameobj = prefab_floor_gameObjects[i] as GameObject;
            Destroy(gameobj);
        }
        // Emptying the list keeps list indexes in step with prefab_floor_created_total_n, which is
        // set back to 0 below.
        prefab_floor_gameObjects.Clear();


        PlayerPrefs.SetInt("playerLife", 1);         // 角色拥有的次数
        preparedFloor_n = 7;                        // 游戏开始时提前准备的层数
        prefab_floor_created_total_n = 0;
        prefab_floor_created_previous_n = 0;
        prefab_floor_destroyed_n = 0;
        // With the offset back at zero, the first level is placed at its prefabs' own positions
        // again.
        prefab_floor_position_beginning = new Vector3(0, 0, 0);
        prefab_floor_position_last = new Vector3(0, 0, 0);


        // Must come after the counters and offsets are reset, since floor placement and array
        // indexing read them.
        mapUpdate_gameStart();          // 预先创建预设的方块个数

        // 角色初始化
        mellaria_unitychan.transform.position = chan_original_position; // 最初位置
        // Rotation is set to identity rather than to a saved value.
        mellaria_unitychan.transform.rotation = Quaternion.Euler(0, 0, 0);
        // Clearing the velocity stops the rigidbody from keeping its old motion after the
        // teleport.
        chan_rigidbody.velocity = new Vector3(0, 0, 0); // 清除速度
        // 音乐
        mellaria_gameMusic_script.backgroundMusic_mainMenu_play();
    }





    // 游戏开始时 创建的地图
    void mapUpdate_gameStart() {

        // The int overload of Random.Range excludes the upper bound, so this gives 0 to 14. Until
        // trainingFinished is stored as nonzero, the training set (index 15) replaces it.
        level_index = Random.Range(0, 15);
        if (PlayerPrefs.GetInt("trainingFinished", 0) == 0) {
            level_index = 15;
        }

        // Called before any floor is made, so prefab_floor_created_previous_n is 0 and
        // level_length holds the chosen array's length.
        level_length_update(level_index);


        // 游戏开始时 首先创建7个地图
        for (int i = 0; i < preparedFloor_n; i++) {
            // prefab_floor_created_total_n starts at 0 and each creation raises it by one, so the
            // test matches on every pass and seven floors are made from indexes 0 to 6 of the
            // chosen array.
            if (i == prefab_floor_created_total_n){
                mapUpdate_gameStart_regular(level_index);
            }
        }
        // Counts the first level as started.
        level_alreadyCreateNum++;
    }



    // 当游戏进行时 创建地图
    public void mapUpdate_gamePlay(int floor_index) {

        // 当前创建的地板数量小于预设的地板长度时
        if (prefab_floor_created_total_n < level_length) {

            // Adds the next floor of the current level. Example: with a level starting at 20 and
            // 23 floors made, it takes array index 3.
            mapUpdate_gameStart_regular(level_index);
            // 摧毁之前的方块 保持10个方块左右的数量
            if (prefab_floor_created_total_n - preparedFloor_n > 5) {

                // The test above passes once 13 floors exist (13 - 7 = 6 > 5). From then on each
                // new floor destroys the oldest, so 12 stay alive: after the 13th floor list index
                // 0 goes, after the 14th index 1.
                GameObject gameobj = prefab_floor_gameObjects[prefab_floor_destroyed_n] as GameObject;
                prefab_floor_destroyed_n++;
                Destroy(gameobj);
            }
        }
        // 当创建的地板数量等于关卡长度时 创建下一个关卡
        else if (prefab_floor_created_total_n == level_length) {

            // The upper bound is excluded, so a later level is always one of the first fifteen and
            // never the training set.
            level_index = Random.Range(0,15);
            // Chains the levels: the new level's prefab positions are offset from the last floor
            // of the finished one. Example: last floor at (0,0,30) and a prefab at (0,0,5) gives
            // (0,0,35).
            prefab_floor_position_beginning = prefab_floor_position_last;
            // Must run before the creation below, since it moves prefab_floor_created_previous_n
            // to the current total, making the first floor of the new level use array index 0.
            level_length_update(level_index);
            mapUpdate_gameStart_regular(level_index);
            // 摧毁之前的方块 保持10个方块左右的数量
            if (prefab_floor_created_total_n - preparedFloor_n > 5) {

                GameObject gameobj = prefab_floor_gameObjects[prefab_floor_destroyed_n] as GameObject;
                prefab_floor_destroyed_n++;
                Destroy(gameobj);
            }
            // Counts the newly chained level.
            level_alreadyCreateNum++;
        }
    }

    // 地板常规创建方法
    void mapUpdate_gameStart_regular(int m_level_index) {

        // Position of the next floor within the current level's array. Example: previous 12, total
        // 15 gives index 3, the fourth prefab of the level.
        int index_tmp = prefab_floor_created_total_n - prefab_floor_created_previous_n;

        // One branch per level index; any index outside 0 to 15 creates nothing and leaves every
        // counter unchanged.
        if (m_level_index == 0) {
            GameObject newGameObject;
            // 创建地板
            newGameObject = Instantiate(prefab_floor_level_1[index_tmp], prefab_floor_level_1[index_tmp].transform.position + prefab_floor_position_beginning,
                prefab_floor_level_1[index_tmp].transform.rotation);
            // Added before the counter rises, so the list index equals the floor_index set on the
            // next line.
            prefab_floor_gameObjects.Add(newGameObject);
            // GetComponentInChildren also searches the new object itself, but each prefab must
            // carry a game_floor_rebornPoint_manager somewhere, or this line throws.
            newGameObject.GetComponentInChildren<game_floor_rebornPoint_manager>().floor_index = prefab_floor_created_total_n;
            prefab_floor_created_total_n++;
            // Saved after every floor so that, when the level ends, it is the last floor's world
            // position.
            prefab_floor_position_last = newGameObject.transform.position;
        }
        else if (m_level_index == 1) {
            // Each remaining branch repeats the same four steps with the array whose number is the
            // level index plus one.
            GameObject newGameObject;
            // 创建地板
            newGameObject = Instantiate(prefab_floor_level_2[index_tmp], prefab_floor_level_2[index_tmp].transform.position + prefab_floor_position_beginning,
               prefab_floor_level_2[index_tmp].transform.rotation);
            prefab_floor_gameObjects.Add(newGameObject);
            newGameObject.GetComponentInChildren<game_floor_rebornPoint_manager>().floor_index = prefab_floor_created_total_n;
            prefab_floor_created_total_n++;
            prefab_floor_position_last = newGameObject.transform.position;
        }
        else if (m_level_index == 2) {
            GameObject newGameObject;
            // 创建地板
            newGameObject = Instantiate(prefab_floor_level_3[index_tmp], prefab_floor_level_3[index_tmp].transform.position + prefab_floor_position_beginning,
                prefab_floor_level_3[index_tmp].transform.rotation);
            prefab_floor_gameObjects.Add(newGameObject);
            newGameObject.GetComponentInChildren<game_floor_rebornPoint_manager>().floor_index = prefab_floor_created_total_n;
            prefab_floor_created_total_n++;
            prefab_floor_position_last = newGameObject.transform.position;
        }
        else if (m_level_index == 3) {
            GameObject newGameObject;
            // 创建地板
            newGameObject = Instantiate(prefab_floor_level_4[index_tmp], prefab_floor_level_4[index_tmp].transform.position + prefab_floor_position_beginning,
                prefab_floor_level_4[index_tmp].transform.rotation);
            prefab_floor_gameObjects.Add(newGameObject);
            newGameObject.GetComponentInChildren<game_floor_rebornPoint_manager>().floor_index = prefab_floor_created_total_n;
            prefab_floor_created_total_n++;
            prefab_floor_position_last = newGameObject.transform.position;
        }
        else if (m_level_index == 4) {
            GameObject newGameObject;
            // 创建地板
            newGameObject = Instantiate(prefab_floor_level_5[index_tmp], prefab_floor_level_5[index_tmp].transform.position + prefab_floor_position_beginning,
                prefab_floor_level_5[index_tmp].transform.rotation);
            prefab_floor_gameObjects.Add(newGameObject);
            newGameObject.GetComponentInChildren<game_floor_rebornPoint_manager>().floor_index = prefab_floor_created_total_n;
            prefab_floor_created_total_n++;
            prefab_floor_position_last = newGameObject.transform.position;
        }
        else if (m_level_index == 5) {
            GameObject newGameObject;
            // 创建地板
            newGameObject = Instantiate(prefab_floor_level_6[index_tmp], prefab_floor_level_6[index_tmp].transform.position + prefab_floor_position_beginning,
                prefab_floor_level_6[index_tmp].transform.rotation);
            prefab_floor_gameObjects.Add(newGameObject);
            newGameObject.GetComponentInChildren<game_floor_rebornPoint_manager>().floor_index = prefab_floor_created_total_n;
            prefab_floor_created_total_n++;
            prefab_floor_position_last = newGameObject.transform.position;
        }
        else if (m_level_index == 6) {
            GameObject newGameObject;
            // 创建地板
            newGameObject = Instantiate(prefab_floor_level_7[index_tmp], prefab_floor_level_7[index_tmp].transform.position + prefab_floor_position_beginning,
                prefab_floor_level_7[index_tmp].transform.rotation);
            prefab_floor_gameObjects.Add(newGameObject);
            newGameObject.GetComponentInChildren<game_floor_rebornPoint_manager>().floor_index = prefab_floor_created_total_n;
            prefab_floor_created_total_n++;
            prefab_floor_position_last = newGameObject.transform.position;
        }
        else if (m_level_index == 7) {
            GameObject newGameObject;
            // 创建地板
            newGameObject = Instantiate(prefab_floor_level_8[index_tmp], prefab_floor_level_8[index_tmp].transform.position + prefab_floor_position_beginning,
                prefab_floor_level_8[index_tmp].transform.rotation);
            prefab_floor_gameObjects.Add(newGameObject);
            newGameObject.GetComponentInChildren<game_floor_rebornPoint_manager>().floor_index = prefab_floor_created_total_n;
            prefab_floor_created_total_n++;
            prefab_floor_position_last = newGameObject.transform.position;
        }
        else if (m_level_index == 8) {
            GameObject newGameObject;
            // 创建地板
            newGameObject = Instantiate(prefab_floor_level_9[index_tmp], prefab_floor_level_9[index_tmp].transform.position + prefab_floor_position_beginning,
                prefab_floor_level_9[index_tmp].transform.rotation);
            prefab_floor_gameObjects.Add(newGameObject);
            newGameObject.GetComponentInChildren<game_floor_rebornPoint_manager>().floor_index = prefab_floor_created_total_n;
            prefab_floor_created_total_n++;
            prefab_floor_position_last = newGameObject.transform.position;
        }
        else if (m_level_index == 9) {
            GameObject newGameObject;
            // 创建地板
            newGameObject = Instantiate(prefab_floor_level_10[index_tmp], prefab_floor_level_10[index_tmp].transform.position + prefab_floor_position_beginning,
                prefab_floor_level_10[index_tmp].transform.rotation);
            prefab_floor_gameObjects.Add(newGameObject);
            newGameObject.GetComponentInChildren<game_floor_rebornPoint_manager>().floor_index = prefab_floor_created_total_n;
            prefab_floor_created_total_n++;
            prefab_floor_position_last = newGameObject.transform.position;
        }
        else if (m_level_index == 10) {
            GameObject newGameObject;
            // 创建地板
            newGameObject = Instantiate(prefab_floor_level_11[index_tmp], prefab_floor_level_11[index_tmp].transform.position + prefab_floor_position_beginning,
                prefab_floor_level_11[index_tmp].transform.rotation);
            prefab_floor_gameObjects.Add(newGameObject);
            newGameObject.GetComponentInChildren<game_floor_rebornPoint_manager>().floor_index = prefab_floor_created_total_n;
            prefab_floor_created_total_n++;
            prefab_floor_position_last = newGameObject.transform.position;
        }
        else if (m_level_index == 11) {
            GameObject newGameObject;
            // 创建地板
            newGameObject = Instantiate(prefab_floor_level_12[index_tmp], prefab_floor_level_12[index_tmp].transform.position + prefab_floor_position_beginning,
                prefab_floor_level_12[index_tmp].transform.rotation);
            prefab_floor_gameObjects.Add(newGameObject);
            newGameObject.GetComponentInChildren<game_floor_rebornPoint_manager>().floor_index = prefab_floor_created_total_n;
            prefab_floor_created_total_n++;
            prefab_floor_position_last = newGameObject.transform.position;
        }
        else if (m_level_index == 12) {
            GameObject newGameObject;
            // 创建地板
            newGameObject = Instantiate(prefab_floor_level_13[index_tmp], prefab_floor_level_13[index_tmp].transform.position + prefab_floor_position_beginning,
                prefab_floor_level_13[index_tmp].transform.rotation);
            prefab_floor_gameObjects.Add(newGameObject);
            newGameObject.GetComponentInChildren<game_floor_rebornPoint_manager>().floor_index = prefab_floor_created_total_n;
            prefab_floor_created_total_n++;
            prefab_floor_position_last = newGameObject.transform.position;
        }
        else if (m_level_index == 13) {
            GameObject newGameObject;
            // 创建地板
            newGameObject = Instantiate(prefab_floor_level_14[index_tmp], prefab_floor_level_14[index_tmp].transform.position + prefab_floor_position_beginning,
                prefab_floor_level_14[index_tmp].transform.rotation);
            prefab_floor_gameObjects.Add(newGameObject);
            newGameObject.GetComponentInChildren<game_floor_rebornPoint_manager>().floor_index = prefab_floor_created_total_n;
            prefab_floor_created_total_n++;
            prefab_floor_position_last = newGameObject.transform.position;
        }
        else if (m_level_index == 14) {
            GameObject newGameObject;
            // 创建地板
            newGameObject = Instantiate(prefab_floor_level_15[index_tmp], prefab_floor_level_15[index_tmp].transform.position + prefab_floor_position_beginning,
                prefab_floor_level_15[index_tmp].transform.rotation);
            prefab_floor_gameObjects.Add(newGameObject);
            newGameObject.GetComponentInChildren<game_floor_rebornPoint_manager>().floor_index = prefab_floor_created_total_n;
            prefab_floor_created_total_n++;
            prefab_floor_position_last = newGameObject.transform.position;
        }
        else if (m_level_index == 15) {
            // Index 15 is the training set; it is only chosen by mapUpdate_gameStart while
            // trainingFinished is still 0.
            GameObject newGameObject;
            // 创建地板
            newGameObject = Instantiate(prefab_floor_level_16[index_tmp], prefab_floor_level_16[index_tmp].transform.position + prefab_floor_position_beginning,
                prefab_floor_level_16[index_tmp].transform.rotation);
            prefab_floor_gameObjects.Add(newGameObject);
            newGameObject.GetComponentInChildren<game_floor_rebornPoint_manager>().floor_index = prefab_floor_created_total_n;
            prefab_floor_created_total_n++;
            prefab_floor_position_last = newGameObject.transform.position;
        }
    }

    // 关卡长度进行调整
    void level_length_update(int m_level_index) {
        // Marks where the new level starts in the overall count, so mapUpdate_gameStart_regular
        // can turn the running total into an index inside this level's array.
        prefab_floor_created_previous_n = prefab_floor_created_total_n;

        // 关卡长度设置
        if (m_level_index == 0) {
            // Adds to the running end point rather than replacing it. Example: a first level of 8
            // floors gives 8, and a next level of 10 gives 18, so that level runs while the total
            // goes from 8 to 17.
            level_length = level_length + prefab_floor_level_1.Length;
        }
        else if (m_level_index == 1) {
            level_length = level_length + prefab_floor_level_2.Length;
        }
        else if (m_level_index == 2) {
            level_length = level_length + prefab_floor_level_3.Length;
        }
        else if (m_level_index == 3) {
            level_length = level_length + prefab_floor_level_4.Length;
        }
        else if (m_level_index == 4) {
            level_length = level_length + prefab_floor_level_5.Length;
        }
        else if (m_level_index == 5) {
            level_length = level_length + prefab_floor_level_6.Length;
        }
        else if (m_level_index == 6) {
            level_length = level_length + prefab_floor_level_7.Length;
        }
        else if (m_level_index == 7) {
            level_length = level_length + prefab_floor_level_8.Length;
        }
        else if (m_level_index == 8) {
            level_length = level_length + prefab_floor_level_9.Length;
        }
        else if (m_level_index == 9) {
            level_length = level_length + prefab_floor_level_10.Length;
        }
        else if (m_level_index == 10) {
            level_length = level_length + prefab_floor_level_11.Length;
        }
        else if (m_level_index == 11) {
            level_length = level_length + prefab_floor_level_12.Length;
        }
        else if (m_level_index == 12) {
            level_length = level_length + prefab_floor_level_13.Length;
        }
        else if (m_level_index == 13) {
            level_length = level_length + prefab_floor_level_14.Length;
        }
        else if (m_level_index == 14) {
            level_length = level_length + prefab_floor_level_15.Length;
        }
        else if (m_level_index == 15) {
            // As with the other branches, an index outside 0 to 15 leaves level_length unchanged
            // while prefab_floor_created_previous_n has already moved.
            level_length = level_length + prefab_floor_level_16.Length;
        }
    }
}
