/*
 * Builds and drives one crossword level of four-cell words. RefreshLevelData resets all state,
 * parses the answer list and then the question JSON into TiledDataModel objects keyed by grid
 * guid, and LoadRedPacketData adds cash balloon and mysterious tiles on top. RefreshUI hands every
 * model to LevelManager and selects the first blank. During play, OnClickTiled either picks a
 * blank or drops an answer tile into the current blank, after which the words crossing that blank
 * are rechecked to pick the next blank, flag a wrong one or finish the level. CurrentSelectedTiled
 * and the m_Connected lists are scratch state shared between these steps.
 */
using Idiom;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class LevelData
{
    public int Level { get; protected set; }
    /// <summary>
    /// Every grid cell, fixed character or blank, keyed by its guid (row times 9 plus column, plus
    /// one); a cell shared by crossing words appears once.
    /// </summary>
    private Dictionary<int, TiledDataModel> m_QuestionTiledMap = new Dictionary<int, TiledDataModel>();
    /// <summary>
    /// Answer tiles, keyed by the guid of the blank they belong to, so each key here is also a key
    /// in m_QuestionTiledMap for an EmptyQuestion cell.
    /// </summary>
    private Dictionary<int, TiledDataModel> m_AnswerTiledMap = new Dictionary<int, TiledDataModel>();
    private Dictionary<int, TiledDataModel> m_cashBalloonTiledMap = new Dictionary<int, TiledDataModel>();
    private Dictionary<int, TiledDataModel> m_mysteriousBacketTiledMap = new Dictionary<int, TiledDataModel>();
    /// <summary>
    /// Guids of all blanks, kept in ascending order, which is reading order on the grid; its first
    /// Empty or Wrong entry drives auto-selection and the guide.
    /// </summary>
    private List<int> m_EmptyTiledList = new List<int>();
    /// <summary>
    /// Word text mapped to the ordered guids of its cells, taken straight from the question JSON;
    /// used to find the words crossing a cell.
    /// </summary>
    private Dictionary<string, List<int>> m_QuestionConfigMap = new Dictionary<string, List<int>>();
    /// <summary>
    /// Tray slot indices already handed out, so each answer tile gets a distinct slot.
    /// </summary>
    private List<int> m_AnswerIndexList = new List<int>();
    private List<int> m_cashTiledGUIDs = new List<int>();
    /// <summary>
    /// One creation counter for SortIndex across all four maps: answers first, then grid cells,
    /// then balloons, then the mysterious tile.
    /// </summary>
    private int m_TiledSortNumber = 0;
    /// <summary>
    /// The blank currently receiving input; most game-logic methods read or replace it.
    /// </summary>
    private TiledDataModel CurrentSelectedTiled;

    /// <summary>
    /// Rebuilt by OnGetConnectedTiledList: one list of models per word passing through a given
    /// cell.
    /// </summary>
    private List<List<TiledDataModel>> m_NewConnectedTiled = new List<List<TiledDataModel>>();
    private List<TiledDataModel> m_ConnectedRightList = new List<TiledDataModel>();
    private List<TiledDataModel> m_ConnectedEmptyList = new List<TiledDataModel>();
    private List<TiledDataModel> m_ConnectedWrongList = new List<TiledDataModel>();


    public int QuestionTiledCount
    {
        get { return m_QuestionTiledMap.Count; }
    }

    public int AnswerTiledCount
    {
        get { return m_AnswerTiledMap.Count; }
    }

    public int CashBalloonTiledCount
    {
        get { return m_cashBalloonTiledMap.Count; }
    }

    public int MysteriousBacketTiledCount
    {
        get { return m_mysteriousBacketTiledMap.Count; }
    }

    #region ================ 初始化 ================

    /// <summary>
    /// Always clears previous state first, so a null config leaves an empty level at Level 0.
    /// Answers are parsed before questions because OnParseQuestionData marks a cell as blank only
    /// if its guid is already in m_AnswerTiledMap.
    /// </summary>
    public void RefreshLevelData(LevelConfigData configData)
    {
        ResetData();
        if (null == configData) // 加载解析出错
            return;
        this.Level = configData.Level;
        OnParseAnswerData(configData.AnswerContent);
        OnParseQuestionData(configData.QuestionContent);
    }

    /// <summary>
    /// 从表格数据，初始化游戏UI
    /// </summary>
    public void RefreshUI()
    {
        // Models are registered with LevelManager in this order: answer tiles, grid cells, cash
        // balloons, mysterious tile; the auto-selection at the end needs the grid models in place.
        foreach (KeyValuePair<int, TiledDataModel> pair in m_AnswerTiledMap)
        {
            Singleton<LevelManager>.Instance.OnInitCtrlTiledData(pair.Value);
        }
        foreach (KeyValuePair<int, TiledDataModel> pair in m_QuestionTiledMap)
        {
            Singleton<LevelManager>.Instance.OnInitCtrlTiledData(pair.Value);
        }
        foreach (KeyValuePair<int, TiledDataModel> pair in m_cashBalloonTiledMap)
        {
            Singleton<LevelManager>.Instance.OnInitCtrlTiledData(pair.Value);
        }

        foreach (KeyValuePair<int, TiledDataModel> pair in m_mysteriousBacketTiledMap)
        {
            Singleton<LevelManager>.Instance.OnInitCtrlTiledData(pair.Value);
        }

        AutoSelectFirstTiled();
    }

    /// <summary>
    /// Needs the question map filled first, since balloon cells are drawn from guids that are not
    /// grid cells. Balloons and the mysterious tile start Empty with no text.
    /// </summary>
    public void LoadRedPacketData()
    {
        int cashCount = Singleton<LevelManager>.Instance.LevelRedPacketData.red_packet_prop_count;
        InitCashBalloonGUID();

        for (int i = 0; i < cashCount; i++)
        {
            // InitCashBalloonGUID has filled m_cashTiledGUIDs with exactly cashCount guids; the
            // list is cleared after use.
            int guid = m_cashTiledGUIDs[i];
            TiledType tiledType = TiledType.CashBalloon;
            TiledState state = TiledState.Empty;
            TiledDataModel dataModel = new TiledDataModel();
            dataModel.InitDataModel(m_TiledSortNumber++, guid, string.Empty, string.Empty, tiledType, state);
            m_cashBalloonTiledMap.Add(dataModel.Guid, dataModel);
        }
        m_cashTiledGUIDs.Clear();

        if (Singleton<LevelManager>.Instance.LevelRedPacketData.cross_word_bubble_type == 1)
        {
            // The mysterious tile shares its guid with a randomly chosen blank, so it sits on an
            // answer cell rather than a free one.
            int mysteriousGuid = GetMysteriousGUID();

            if (mysteriousGuid != -1)
            {
                TiledType tiledType = TiledType.Mysterious;
                TiledState state = TiledState.Empty;
                TiledDataModel dataModel = new TiledDataModel();
                dataModel.InitDataModel(m_TiledSortNumber++,mysteriousGuid , string.Empty, string.Empty, tiledType, state);
                m_mysteriousBacketTiledMap.Add(dataModel.Guid, dataModel);
            }
        }

    }

    /// <summary>
    /// 挑选一个答案的GUID
    /// </summary>
    /// <returns></returns>
    private int GetMysteriousGUID()
    {
        // Picks a random answer key by walking the dictionary to a random position; Random.Range
        // with int bounds excludes the upper bound, so with 5 answers the position is 0 to 4.
        // Returns -1 when there are no answers.
        if(m_AnswerTiledMap == null || m_AnswerTiledMap.Count == 0)
        {
            return -1;
        }

        int guidIndex = Random.Range(0, m_AnswerTiledMap.Count);

        int index = 0;
        foreach (KeyValuePair<int, TiledDataModel> pair in m_AnswerTiledMap)
        {
            if(index == guidIndex)
            {
                return pair.Key;
            }
            index++;
        }

        return m_AnswerIndexList[guidIndex];
    }


    private void InitCashBalloonGUID()
    {
        if (Singleton<LevelManager>.Instance.LevelRedPacketData.red_packet_prop_count == 0)
        {
            return;
        }

        m_cashTiledGUIDs.Clear();

        while (true)
        {
            // Random.Range(1, 82) yields 1 to 81, the whole 9 by 9 grid; a draw is retried while
            // it repeats an earlier pick or lands on a grid cell, so the picks are distinct free
            // cells.
            int tiledGuid = Random.Range(1, 82);

            if (IsRepeat(tiledGuid) || IsQuestionGUID(tiledGuid))
            {
                continue;
            }

            // 先随机一组数据，然后去匹配设置.节约了GUID的使用逻辑
            m_cashTiledGUIDs.Add(tiledGuid);

            if (m_cashTiledGUIDs.Count == Singleton<LevelManager>.Instance.LevelRedPacketData.red_packet_prop_count)
            {
                break;
            }
        }
    }

    /// <summary>
    /// 判定是否重复
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    private bool IsRepeat(int guid)
    {
        if (m_cashTiledGUIDs.Contains(guid))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 判定是否是选择题
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    private bool IsQuestionGUID(int guid)
    {
        if (m_QuestionTiledMap == null || m_QuestionTiledMap.Count == 0)
        {
            return false;
        }

        if (m_QuestionTiledMap.ContainsKey(guid))
        {
            return true;
        }
        return false;
    }



    /// <summary>
    /// 解析答案
    /// </summary>
    /// <param name="str"></param>
    private void OnParseAnswerData(string str)
    {
        // The answer string is comma-separated entries of the form character:guid. Entries without
        // exactly one colon are reported and skipped; any exception, such as a non-numeric guid or
        // a guid listed twice (Dictionary.Add throws), is reported once and stops parsing of the
        // remaining entries.
        try
        {
            if (string.IsNullOrEmpty(str))
                return;
            string[] messageArray = str.Split(',');
            // Slots are drawn from 0 to the entry count minus 1, counting skipped entries, so
            // there are always at least as many slots as tiles.
            int answerCount = messageArray.Length;
            int randomAnswer = -1;
            for (int i = 0; i < messageArray.Length; i++)
            {
                string[] strArray = messageArray[i].Split(':');
                if (strArray.Length != 2)
                {
                    AndroidManager.OnUnityCrash(Level + " 关, 答案解析错误：" + messageArray[i]);
                    continue;
                }
                while (true)
                {
                    // Rejection sampling gives a random permutation: with 3 entries, if slots 2
                    // and 0 are taken the loop retries until it draws 1.
                    randomAnswer = Random.Range(0, answerCount);
                    if (randomAnswer < 0 || m_AnswerIndexList.Contains(randomAnswer))
                        continue;
                    m_AnswerIndexList.Add(randomAnswer);
                    TiledDataModel dataModel = new TiledDataModel();
                    // Answer and content are both the character, and the guid is the target
                    // blank's cell; the slot becomes m_AnswerGroupID and fixes the tile's tray row
                    // and column.
                    dataModel.InitDataModel(m_TiledSortNumber++, int.Parse(strArray[1]), strArray[0], strArray[0], TiledType.Answer, TiledState.AnswerShowing, randomAnswer);
                    m_AnswerTiledMap.Add(dataModel.Guid, dataModel);
                    SaveEmptyListAndSort(dataModel.Guid);
                    break;
                }
            }
        }
        catch (System.Exception)
        {
            AndroidManager.OnUnityCrash(Level + " 关, 答案解析错误：" + str);
        }
    }

    /// <summary>
    /// Inserts into the already sorted m_EmptyTiledList before the first larger value: inserting 12
    /// into [5, 20] gives [5, 12, 20]; a guid larger than all goes to the end.
    /// </summary>
    private void SaveEmptyListAndSort(int guid)
    {
        bool insert = false;
        for (int i = 0; i < m_EmptyTiledList.Count; i++)
        {
            if (guid < m_EmptyTiledList[i])
            {
                insert = true;
                m_EmptyTiledList.Insert(i, guid);
                break;
            }
        }

        if (!insert)
        {
            m_EmptyTiledList.Add(guid);
        }
    }

    /// <summary>
    /// 解析问题
    /// </summary>
    /// <param name="str"></param>
    private void OnParseQuestionData(string str)
    {
        try
        {
            // The JSON maps each word to the guids of its cells in order, so character i of the
            // key belongs to guid i.
            var dic = JsonConvert.DeserializeObject<Dictionary<string, List<int>>>(str);
            if (null == dic)
                return;
            // The whole map is kept, including words rejected below, since OnGetConnectedTiledList
            // reads it later.
            m_QuestionConfigMap = dic;
            string answerContent = "";
            foreach (KeyValuePair<string, List<int>> pair in m_QuestionConfigMap)
            {
                // A word whose length differs from its guid count is reported and its cells are
                // not created.
                if (pair.Key.Length != pair.Value.Count)
                {
                    AndroidManager.OnUnityCrash(Level + "关, 题目配置错误：" + pair.Key);
                    continue;
                }
                for (int i = 0; i < pair.Value.Count; i++)
                {
                    int guid = pair.Value[i];
                    // A cell shared by two crossing words is created only for the first word that
                    // lists it.
                    if (!m_QuestionTiledMap.ContainsKey(guid))
                    {
                        if (!m_AnswerTiledMap.ContainsKey(guid))
                        {
                            answerContent = pair.Key[i].ToString();
                        }

                        TiledType tiledType = TiledType.Question;
                        TiledState state = TiledState.Normal;

                        // A guid with an answer tile becomes a blank: expected character from the
                        // word, empty content, Empty state. Other cells get their character as
                        // content, equal to the expected value, so they always count as right.
                        if (m_AnswerTiledMap.ContainsKey(guid))
                        {
                            answerContent = "";
                            tiledType = TiledType.EmptyQuestion;
                            state = TiledState.Empty;
                        }

                        TiledDataModel dataModel = new TiledDataModel();

                        dataModel.InitDataModel(m_TiledSortNumber++, guid, pair.Key[i].ToString(), answerContent, tiledType, state);
                        m_QuestionTiledMap.Add(dataModel.Guid, dataModel);
                    }
                }
            }
        }
        catch (System.Exception)
        {
            AndroidManager.OnUnityCrash(Level + " 关, 题目数据出错：" + str);
        }
    }

    public bool TryGetQuestionModel(int guid, out TiledDataModel model)
    {
        if (m_QuestionTiledMap.TryGetValue(guid,out model))
        {
            return true;
        }
        return false;
    }

    #endregion

    #region ================ 游戏逻辑 ================
    /// <summary>
    /// 点击瓦片
    /// </summary>
    /// <param name="guid"></param>
    /// <param name="isAnswerTiled">是否是下方可选择文字瓦片</param>
    public void OnClickTiled(int guid, bool isAnswerTiled)
    {
        // True means the guid is an answer tile from the tray; otherwise it is a grid cell. For a
        // grid click, a selected but unfilled blank goes back to Empty, the clicked cell is
        // selected, and any character it already holds is taken back out to the tray.
        if (isAnswerTiled)
        {
            OnSetAnswerToTargetTiled(guid);
        }
        else
        {
            if (CurrentSelectedTiled != null && CurrentSelectedTiled.IsSelected)
            {
                CurrentSelectedTiled.UpdateTiledState(TiledState.Empty);
            }
            OnSetSelectedTiled(guid, false);
            OnTryShowWrongAnswerTiled();
        }
    }
    /// <summary>
    /// Resets answer tiles and grid cells only; balloons and the mysterious tile keep their state.
    /// </summary>
    public void OnRestart()
    {
        foreach (KeyValuePair<int, TiledDataModel> pair in m_AnswerTiledMap)
        {
            pair.Value.ResetTiled();
        }
        foreach (KeyValuePair<int, TiledDataModel> pair in m_QuestionTiledMap)
        {
            pair.Value.ResetTiled();
        }
        AutoSelectFirstTiled();
    }

    private void OnSetAnswerToTargetTiled(int guid)
    {
        // A blank already filled correctly ignores further answers; a current selection must
        // exist.
        if (CurrentSelectedTiled.IsRight)
            return;
        TiledDataModel answerModel;
        if (m_AnswerTiledMap.TryGetValue(guid, out answerModel))
        {
            // Statistics are updated before any existing character is removed, so replacing a
            // character counts as one insert and one remove.
            Singleton<LevelManager>.Instance.LevelCompleteData.insert_count++;
            AndroidManager.OnInsertWord();

            OnTryShowWrongAnswerTiled();
            answerModel.UpdateTiledState(TiledState.AnswerHiding);
            // Correctness is judged by character, not guid: SetSelectedAnswer compares the copied
            // text with the blank's expected character, so another tile with the same character is
            // also right.
            CurrentSelectedTiled.SetSelectedAnswer(answerModel);
            if (Singleton<LevelManager>.Instance.HaveMysterious)
            {   //abtest神秘红包
                OnCheckMysteriousState(CurrentSelectedTiled.Guid);
            }

            NewCheckTiled();
        }
    }

    /// <summary>
    /// 检测是否完成游戏
    /// </summary>
    private void OnCheckMysteriousState(int guid)
    {
        // mysteriousState ends true only when no blank is Empty or Wrong, that is, every blank is
        // filled correctly. The report uses LevelManager's IsMysteriousClick as it stands after
        // its own check, before that flag is overwritten with mysteriousState.
        bool mysteriousState = true;
        foreach (int tiledGuid in m_EmptyTiledList)
        {
            TiledDataModel dataModel = m_QuestionTiledMap[tiledGuid];
            if (dataModel.IsWrong || dataModel.IsEmpty)
            {
                mysteriousState = false;
                break;
            }
        }

        Singleton<LevelManager>.Instance.OnCheckMysteriousState(guid);
        if(Singleton<LevelManager>.Instance.IsMysteriousClick)
        {
            AndroidManager.OnCrossWordBubbleClick(1, mysteriousState);
        }

        Singleton<LevelManager>.Instance.IsMysteriousClick = mysteriousState;
    }



    /// <summary>
    /// Takes any character out of the current cell: the answer tile it came from returns to the
    /// tray, and the cell's text and answer guid become null and -1. A cell with no text is left
    /// alone.
    /// </summary>
    private void OnTryShowWrongAnswerTiled()
    {
        if (CurrentSelectedTiled != null
            && !string.IsNullOrEmpty(CurrentSelectedTiled.ContentValue))
        {
            Singleton<LevelManager>.Instance.LevelCompleteData.remove_count++;
            AndroidManager.OnRemoveWord();

            m_AnswerTiledMap[CurrentSelectedTiled.ContentAnswerGuid].ResetTiled();
            CurrentSelectedTiled.UpdateContent(null, -1);
        }
    }

    /// <summary>
    /// auto goes to the report to tell automatic selection from a player click. An unknown guid
    /// instead makes the first Wrong cell in dictionary order current and replays its wrong
    /// feedback.
    /// </summary>
    private void OnSetSelectedTiled(int guid, bool auto)
    {
        TiledDataModel selected;
        if (m_QuestionTiledMap.TryGetValue(guid, out selected))
        {
            selected.UpdateTiledState(TiledState.Selected);
            CurrentSelectedTiled = selected;
            AndroidManager.OnChooseBlank(auto);
        }
        else
        {
            foreach (KeyValuePair<int, TiledDataModel> pair in m_QuestionTiledMap)
            {
                if (pair.Value.IsWrong)
                {
                    CurrentSelectedTiled = pair.Value;
                    OnPlayContentWrong();
                    AndroidManager.OnChooseBlank(true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// 自动将第一个空格设置为当前选择位置
    /// </summary>
    private void AutoSelectFirstTiled()
    {
        // m_EmptyTiledList is in guid order, so this chooses the topmost, then leftmost, Empty
        // blank. Every guid in it must have a grid model or the indexer throws.
        foreach (int guid in m_EmptyTiledList)
        {
            if (m_QuestionTiledMap[guid].IsEmpty)
            {
                OnSetSelectedTiled(guid, true);
                return;
            }
        }

        // With no Empty blank left, the first Wrong blank becomes current and a failure is
        // reported; only when none is wrong does the level move on to completion.
        foreach (int guid in m_EmptyTiledList)
        {
            TiledDataModel model = m_QuestionTiledMap[guid];
            if (model.IsWrong)
            {
                CurrentSelectedTiled = model;
                AndroidManager.OnGameFail();
                return;
            }
        }

        Singleton<LevelManager>.Instance.OnWaitComplete();
    }

    /// <summary>
    /// 选中距离当前选定空格最近的空格
    /// </summary>
    /// <param name="emptyTiled"></param>
    private void OnSelectFirstEmptyTiled(List<TiledDataModel> emptyTiled)
    {
        // A single candidate wins; otherwise the lowest guid in the current row, else the lowest
        // in the current column, else nothing is selected. Example: current in row 2 with
        // candidates 22, 20 and 40 picks 20, since 20 and 22 are in row 2 and 40 is in row 4.
        if (emptyTiled.Count == 1)
        {
            OnSetSelectedTiled(emptyTiled[0].Guid, true);
            return;
        }
        List<TiledDataModel> rowConnected = emptyTiled.FindAll(p => p.Row == CurrentSelectedTiled.Row);
        if (rowConnected.Count > 0)
        {
            rowConnected.Sort((p, q) => { return p.Guid - q.Guid; });
            OnSetSelectedTiled(rowConnected[0].Guid, true);
            return;
        }

        List<TiledDataModel> colConnected = emptyTiled.FindAll(p => p.Col == CurrentSelectedTiled.Col);
        if (colConnected.Count > 0)
        {
            colConnected.Sort((p, q) => { return p.Guid - q.Guid; });
            OnSetSelectedTiled(colConnected[0].Guid, true);
            return;
        }
    }

    /// <summary>
    /// 填充一个空格后，对（横列或者竖列的字组）重新检查对错和空格情况。如果存在空格优先自动选一个空格，如果没有再检查对错
    /// </summary>
    private void NewCheckTiled()
    {
        // Rebuilds the word groups for the just-filled cell before any check reads
        // m_NewConnectedTiled.
        OnGetConnectedTiledList(CurrentSelectedTiled.Guid);
        if (CurrentSelectedTiled.IsRight)
        {
            OnCheckAllRightWorld();
        }
        else
        {
            // A wrong fill whose words still have open blanks selects the next blank and defers
            // the wrong feedback; only when its words are full is the wrong animation played.
            if (!OnCheckOtherEmptyTiled())
            {
                OnPlayContentWrong();
            }
        }
    }

    /// <summary>
    /// Every crossing word with all 4 cells right is counted and animated; words of other lengths
    /// never count. If a crossing word still has a blank it is selected; otherwise a completed word
    /// leads to checking its other cells, and no completed word leads to the first wrong cell.
    /// </summary>
    private void OnCheckAllRightWorld()
    {
        m_ConnectedWrongList.Clear();
        bool rightState = false;
        foreach (List<TiledDataModel> group in m_NewConnectedTiled)
        {
            m_ConnectedRightList.Clear();
            m_ConnectedRightList = group.FindAll(p => p.IsRight);
            if (m_ConnectedRightList.Count == 4)
            {
                rightState = true;
                AndroidManager.OnInsertComplete(true);
                Singleton<LevelManager>.Instance.LevelCompleteData.correct_count++;
                Singleton<LevelManager>.Instance.StartPlayWrightAnimation(group, 0);

            }
        }
        if (!OnCheckOtherEmptyTiled())
        {
            if (rightState)
            {
                OnCheckOtherConnected();
            }
            else
            {
                OnCheckFirstWrongTiled();
            }
        }
    }

    /// <summary>
    /// 如果空格内容做对了，需要检查其他的字组是否都是对的
    /// </summary>
    private void OnCheckOtherConnected()
    {
        // Walks the first fully right word and, for each cell but the one just filled, looks at
        // the words crossing it. The cell is made current before the empty check because the
        // next-blank choice compares rows and columns with the current cell. With no open blank
        // found, falls back to the first open blank on the grid.
        int guid = CurrentSelectedTiled.Guid;
        foreach (List<TiledDataModel> group in m_NewConnectedTiled)
        {
            m_ConnectedRightList.Clear();
            m_ConnectedRightList = group.FindAll(p => p.IsRight);
            if (m_ConnectedRightList.Count == 4)
            {
                break;
            }
        }
        for (int i = 0; i < m_ConnectedRightList.Count; i++)
        {
            TiledDataModel tiled = m_ConnectedRightList[i];
            if (tiled.Guid != guid)
            {
                OnGetConnectedTiledList(tiled.Guid);
                CurrentSelectedTiled = tiled;
                if (OnCheckOtherEmptyTiled())
                {
                    return;
                }
            }
        }
        AutoSelectFirstTiled();
    }

    /// <summary>
    /// 全部填满时检查是否有错的空格
    /// </summary>
    private void OnCheckFirstWrongTiled()
    {
        // Collects wrong cells across the crossing words and makes the first one current; with
        // none, nothing changes.
        m_ConnectedWrongList.Clear();
        foreach (List<TiledDataModel> group in m_NewConnectedTiled)
        {
            List<TiledDataModel> wrongList = group.FindAll(p => p.IsWrong);
            if (wrongList.Count > 0)
            {
                m_ConnectedWrongList.AddRange(wrongList);
            }
        }

        if (m_ConnectedWrongList.Count > 0)
        {
            CurrentSelectedTiled = m_ConnectedWrongList[0];
            OnPlayContentWrong();
        }
    }

    /// <summary>
    /// 回到原位置
    /// </summary>
    private void OnPlayContentWrong()
    {
        // Counts one incorrect attempt each time it runs and sets the current cell to Wrong before
        // LevelManager animates it.
        AndroidManager.OnInsertComplete(false);
        Singleton<LevelManager>.Instance.LevelCompleteData.incorrect_count++;

        CurrentSelectedTiled.UpdateTiledState(TiledState.Wrong);
        Singleton<LevelManager>.Instance.PlayContentWrongAnimation(CurrentSelectedTiled);
    }

    /// <summary>
    /// 检查是否有为填写的空格
    /// </summary>
    /// <returns></returns>
    private bool OnCheckOtherEmptyTiled()
    {
        // Returns true only after it has selected a new blank, so callers treat true as already
        // handled. A cell lying in two of the words would be listed twice.
        m_ConnectedEmptyList.Clear();
        foreach (List<TiledDataModel> group in m_NewConnectedTiled)
        {
            List<TiledDataModel> emptyList = group.FindAll(p => p.IsEmpty);
            if (emptyList.Count > 0)
            {
                m_ConnectedEmptyList.AddRange(emptyList);
            }
        }
        bool select = m_ConnectedEmptyList.Count > 0;
        if (select)
        {
            OnSelectFirstEmptyTiled(m_ConnectedEmptyList);
        }
        return select;
    }

    /// <summary>
    /// 获取所有经过当前空格的字组形成的瓦片组合
    /// </summary>
    /// <param name="guid"></param>
    private void OnGetConnectedTiledList(int guid)
    {
        // Every word listing the guid contributes one list in cell order; each guid listed there
        // must have a grid model.
        m_NewConnectedTiled.Clear();
        foreach (KeyValuePair<string, List<int>> pair in m_QuestionConfigMap)
        {
            if (pair.Value.Contains(guid))
            {
                List<int> group = pair.Value;
                List<TiledDataModel> list = new List<TiledDataModel>();
                foreach (int tiledGuid in group)
                {
                    list.Add(m_QuestionTiledMap[tiledGuid]);
                }
                m_NewConnectedTiled.Add(list);
            }
        }
    }

    /// <summary>
    /// Sort index of the answer tile for the first blank in reading order; the blank list must not
    /// be empty.
    /// </summary>
    public int GetGuideAnswerTiledSortIndex()
    {
        return m_AnswerTiledMap[m_EmptyTiledList[0]].SortIndex;
    }

    #endregion

    #region ================ 释放 ================
    /// <summary>
    /// Clears each model before dropping them, then resets all level state including the sort
    /// counter.
    /// </summary>
    public void OnQuit()
    {
        foreach (KeyValuePair<int, TiledDataModel> pair in m_AnswerTiledMap)
        {
            pair.Value.OnQuit();
        }
        foreach (KeyValuePair<int, TiledDataModel> pair in m_QuestionTiledMap)
        {
            pair.Value.OnQuit();
        }
        foreach (KeyValuePair<int, TiledDataModel> pair in m_cashBalloonTiledMap)
        {
            pair.Value.OnQuit();
        }

        foreach (KeyValuePair<int, TiledDataModel> pair in m_mysteriousBacketTiledMap)
        {
            pair.Value.OnQuit();
        }
        ResetData();
    }

    private void ResetData()
    {
        this.Level = 0;
        this.m_TiledSortNumber = 0;
        this.m_QuestionTiledMap.Clear();
        this.m_AnswerTiledMap.Clear();
        this.m_cashBalloonTiledMap.Clear();
        this.m_mysteriousBacketTiledMap.Clear();
        this.m_EmptyTiledList.Clear();
        this.m_QuestionConfigMap.Clear();
        this.m_AnswerIndexList.Clear();
        this.m_NewConnectedTiled.Clear();
        this.m_ConnectedRightList.Clear();
        this.m_ConnectedEmptyList.Clear();
        this.m_ConnectedWrongList.Clear();
    }
    #endregion
}
