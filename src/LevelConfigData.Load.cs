public partial class LevelConfigData {
    /// <summary>
    /// Each property has a protected setter, so outside code can read the values but not assign
    /// them; Load fills them.
    /// </summary>
    public int GameTime {
        get;
        protected set;
    }
    public int MonsterID {
        get;
        protected set;
    }
    public float LevelPower {
        get;
        protected set;
    }
    public float UpGradePower {
        get;
        protected set;
    }
    public string Reward {
        get;
        protected set;
    }
    public int BOSSWaveID {
        get;
        protected set;
    }
    public float BuffAppear {
        get;
        protected set;
    }
    public int BossBuffPower {
        get;
        protected set;
    }
    public float WaveOne {
        get;
        protected set;
    }
    public float WaveTwo {
        get;
        protected set;
    }
    public float WaveThree {
        get;
        protected set;
    }
    public float WaveFour {
        get;
        protected set;
    }
    public float WaveFive {
        get;
        protected set;
    }
    public float WaveSix {
        get;
        protected set;
    }
    public float WaveSeven {
        get;
        protected set;
    }
    public float WaveEight {
        get;
        protected set;
    }
    public float WaveNine {
        get;
        protected set;
    }
    public float WaveTen {
        get;
        protected set;
    }
    /// <summary>
    /// Reads one record from the helper's current position in a fixed order: three ints, two
    /// floats, a string, an int, a float, an int, then ten floats. The order must match the byte
    /// layout exactly, because a reordered or added read shifts every later value in this record
    /// and in each record after it in the same stream.
    /// </summary>
    public void Load(BinaryHelper helper) {
        // Level is read first and becomes this record's key in LevelConfigTable.ReadData.
        Level = helper.ReadInt();
        GameTime = helper.ReadInt();
        MonsterID = helper.ReadInt();
        LevelPower = helper.ReadFloat();
        UpGradePower = helper.ReadFloat();
        Reward = helper.ReadString();
        BOSSWaveID = helper.ReadInt();
        BuffAppear = helper.ReadFloat();
        BossBuffPower = helper.ReadInt();
        // The ten wave values are stored as consecutive floats, read from WaveOne through WaveTen.
        WaveOne = helper.ReadFloat();
        WaveTwo = helper.ReadFloat();
        WaveThree = helper.ReadFloat();
        WaveFour = helper.ReadFloat();
        WaveFive = helper.ReadFloat();
        WaveSix = helper.ReadFloat();
        WaveSeven = helper.ReadFloat();
        WaveEight = helper.ReadFloat();
        WaveNine = helper.ReadFloat();
        WaveTen = helper.ReadFloat();
    }
}
