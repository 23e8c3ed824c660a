/*
 * Holds the state of one tile, either a grid cell, a tray answer tile, a cash balloon or the
 * mysterious tile, and pushes changes to LevelManager. InitDataModel sets identity, text, kind and
 * state and derives the row and column; LevelData then drives the tile through UpdateTiledState,
 * SetSelectedAnswer, UpdateContent and ResetTiled, each ending with LevelManager.OnUpdateCtrlTiled
 * on this model. Correctness is a comparison of the expected character with the shown one.
 */
using UnityEngine;
using Idiom;

public class TiledDataModel
{

    /// <summary>
    /// 出生列表顺序，用于瓦片出生顺序控制
    /// </summary>
    public int SortIndex { get; private set; }

    /// <summary>
    /// 全局唯一ID.从 1 开始
    /// </summary>
    public int Guid { get; private set; }

    /// <summary>
    /// 行列位置,从 0 开始
    /// </summary>
    public int Row { get; private set; }
    /// <summary>
    /// Row and Col come from GetRowAndColNumber and become -1 after OnQuit.
    /// </summary>
    public int Col { get; private set; }

    /// <summary>
    /// 内容文字
    /// </summary>
    public string ContentValue { get; private set; }

    /// <summary>
    /// 当前状态
    /// </summary>
    public TiledState State { get; private set; }

    /// <summary>
    /// 内容答案ID
    /// </summary>
    public int ContentAnswerGuid { get; private set; }

    /// <summary>
    /// 动态控制的答案内容.
    /// </summary>
    private string m_AnswerValue;
    /// <summary>
    /// Tray slot index for answer tiles; 0 for other kinds.
    /// </summary>
    private int m_AnswerGroupID;

    #region ================ 状态判定 ================

    private TiledType m_TiledType;
    /// <summary>
    /// 当前是否填写正确
    /// </summary>
    public bool IsRight
    {
        // Also true in Default state, which OnQuit sets. A blank with no text is not right, since
        // its content is empty or null while the expected character is set.
        get { return m_AnswerValue == ContentValue || State == TiledState.Default; }
    }

    /// <summary>
    /// 是否是空格
    /// </summary>
    public bool IsEmpty
    {
        get { return State == TiledState.Empty; }
    }

    /// <summary>
    /// 是否填写错误
    /// </summary>
    public bool IsWrong
    {
        get { return State == TiledState.Wrong; }
    }

    /// <summary>
    /// 是否处于选中状态
    /// </summary>
    public bool IsSelected
    {
        get { return State == TiledState.Selected; }
    }

    /// <summary>
    /// 是否文字瓦片
    /// </summary>
    public bool IsAnswerTiled
    {
        get { return m_TiledType == TiledType.Answer; }
    }

    /// <summary>
    /// 是否空文字瓦片
    /// </summary>
    public bool IsEmptyTiled
    {
        get { return m_TiledType == TiledType.EmptyQuestion; }
    }


    /// <summary>
    /// 是否现金气球
    /// </summary>
    public bool IsCashRedPacket
    {
        get { return m_TiledType == TiledType.CashBalloon; }
    }

    /// <summary>
    /// 是否神秘红包
    /// </summary>
    public bool IsMysterious
    {
        get { return m_TiledType == TiledType.Mysterious; }
    }

    #endregion

    /// <summary>
    /// The kind is stored before GetRowAndColNumber runs, because the layout choice reads
    /// IsAnswerTiled. ContentAnswerGuid starts at 0.
    /// </summary>
    public void InitDataModel(int sortIndex, int guid, string answer, string content,TiledType tiledType,TiledState state, int answerGroupID = 0)
    {
        this.SortIndex = sortIndex;
        this.Guid = guid;
        this.m_AnswerValue = answer;
        this.ContentValue = content;
        this.m_TiledType = tiledType;
        this.State = state;

        this.ContentAnswerGuid = 0;
        this.m_AnswerGroupID = answerGroupID;
        GetRowAndColNumber();

    }

    /// <summary>
    /// Only the mysterious kind maps to 1; cash balloons and all other kinds give -1.
    /// </summary>
    public int GetRedPacketType()
    {
        if (m_TiledType == TiledType.Mysterious)
        {
            return 1;
        }
        return -1;
    }


    #region ================ 游戏状态变化 ================

    public void UpdateContent(string content, int answerGuid = 0)
    {
        this.ContentValue = content;
        this.ContentAnswerGuid = answerGuid;
        OnUpdateCtrlTiled();
    }

    /// <summary>
    /// Copies the answer tile's character and guid, then sets Right or Wrong by comparing the new
    /// text with the expected character, so the comparison must follow the copy.
    /// </summary>
    public void SetSelectedAnswer(TiledDataModel dataModel)
    {
        this.ContentValue = dataModel.ContentValue;
        this.ContentAnswerGuid = dataModel.Guid;
        // 保持文字显示
        this.State = this.IsRight ? TiledState.Right : TiledState.Wrong;
        OnUpdateCtrlTiled();
    }

    public void UpdateTiledState(TiledState state)
    {
        this.State = state;
        OnUpdateCtrlTiled();
    }

    /// <summary>
    /// Answer tiles return to AnswerShowing in the tray. Grid cells go back to Empty with text
    /// removed if they are blanks, or to Normal keeping their character, and their answer guid
    /// becomes -1.
    /// </summary>
    public void ResetTiled()
    {
        if (IsAnswerTiled)
            State = TiledState.AnswerShowing;
        else
        {
            State = IsEmptyTiled ? TiledState.Empty : TiledState.Normal;
            ContentValue = IsEmptyTiled ? null : ContentValue;
            ContentAnswerGuid = -1;
        }


        OnUpdateCtrlTiled();
    }

    private void OnUpdateCtrlTiled()
    {
        Singleton<LevelManager>.Instance.OnUpdateCtrlTiled(this);
    }

    private void GetRowAndColNumber()
    {
        // Answer tiles use their slot and 7 columns; all other kinds use Guid minus one and 9
        // columns. Slot 10 gives row 1, column 3; guid 12 gives row 1, column 2.
        int tiledCount = IsAnswerTiled ? TiledCount.BOTTOM_TILED_ROW : TiledCount.TOP_TILED;
        int index = IsAnswerTiled ? this.m_AnswerGroupID : Guid - 1;
        Col = index % tiledCount;  //列   一共有多少列
        Row = index / tiledCount;  //行
    }
    #endregion

    #region ================ 释放 ================

    /// <summary>
    /// Unlike the other mutators this does not notify LevelManager, and the tile kind is kept.
    /// </summary>
    public void OnQuit()
    {
        this.SortIndex = 0;
        this.Guid = 0;
        this.Row = -1;
        this.Col = -1;
        this.m_AnswerGroupID = 0;
        this.m_AnswerValue = null;
        this.ContentValue = null;
        this.State = TiledState.Default;
        this.ContentAnswerGuid = -1;
    }
    #endregion
}
