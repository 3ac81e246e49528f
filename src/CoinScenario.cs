using System;
using UnityEngine;

/// <summary>
/// Marked Serializable so Unity can store this class, and show its public fields, when it is a
/// field of a serialized object; each other class here carries the same attribute for the same
/// reason.
/// </summary>
[Serializable]
public class CoinScenarios
{
    public ScenarioDef[] _coinScenarios;

    public ScenarioSetup[] _coinScenarioSetups;

    /// <summary>
    /// Both arrays start empty rather than null, so code that loops over them sees zero elements
    /// when nothing has been assigned.
    /// </summary>
    public CoinScenarios()
    {
        _coinScenarios = new ScenarioDef[0];
        _coinScenarioSetups = new ScenarioSetup[0];
    }
}

[Serializable]
public class ScenarioDef
{
    public GameObject scenarioPrefab;

    /// <summary>
    /// HideInInspector only hides a field from the Inspector; a public field marked this way is
    /// still serialized with the object.
    /// </summary>
    [HideInInspector]
    public ScenarioGlobalSettings scenarioGlobalSettings;

    /// <summary>
    /// Being internal rather than public, Unity does not serialize this field, so it holds only
    /// what runtime code puts into it.
    /// </summary>
    [HideInInspector]
    internal ScenarioItem[] items;

    [HideInInspector]
    public int currentIndex;

    [HideInInspector]
    public float scenarioStartDist;

    [HideInInspector]
    public float scenarioSpawnOffset;
}

[Serializable]
public class ScenarioItem
{
    public CarType carType;

    public GameObject gameObj;

    public float spawnDistance;

    public int laneIndex;

    public float laneOffset;

    public Vector3 carRotation;

    public bool allowLaneChange;

    public bool useLaneSpeed;

    public float speed;

    public float destroyCarZ;

    public GameConeType coneType;

    public ConeOrientation coneOrientation;

    public float slalomValue;

    public bool disableSlalom;

    public bool useAudio;

    /// <summary>
    /// Each argument is copied into its matching field. The last two parameters come in the order
    /// _useAudio, then _disableSlalom, which is the reverse of the field declarations, so
    /// positional callers must follow the parameter order.
    /// </summary>
    public ScenarioItem(CarType _carType, GameObject _gameObj, float _spawnDistance, int _laneIndex, float _laneOffset, Vector3 _carRotation, bool _allowLaneChange, bool _useLaneSpeed, float _speed, float _destroyCarZ, 
        GameConeType _coneType, ConeOrientation _coneOrientation, float _slalomValue, bool _useAudio, bool _disableSlalom)
    {
        speed = 20f;
        carType = _carType;
        gameObj = _gameObj;
        spawnDistance = _spawnDistance;
        laneIndex = _laneIndex;
        laneOffset = _laneOffset;
        carRotation = _carRotation;
        allowLaneChange = _allowLaneChange;
        useLaneSpeed = _useLaneSpeed;
        speed = _speed;
        destroyCarZ = _destroyCarZ;
        coneType = _coneType;
        coneOrientation = _coneOrientation;
        slalomValue = _slalomValue;
        useAudio = _useAudio;
        disableSlalom = _disableSlalom;
    }
}

[Serializable]
public class ScenarioSetup
{
    public string[] scenarioNames;

    public bool useRandomScenarioProbability;

    public int[] randomScenarioProbability;

    [HideInInspector]
    public float scenarioChanceSum;

    [HideInInspector]
    public int[] scenarioChanceSumArray;

    public int noScenarioProbability;

    [HideInInspector]
    public bool isFrenzy;

    [HideInInspector]
    public bool isCoinScenario;

    public float minStartDist;

    public float maxStartDist;

    [HideInInspector]
    public float startDist;

    public bool overrideLaneWarnings;

    public string scenarioWarningText;

    public LaneTypes[] warningLaneTypes;

    public float startBuffer;

    public float endBuffer;

    /// <summary>
    /// Static, so one value is shared by every ScenarioSetup, and changing it affects all of them.
    /// </summary>
    [NonSerialized]
    [HideInInspector]
    public static float stripBuffer = 70f;

    public bool changesDifficulty;

    public bool changesScenery;

    public bool evadesCop;

    public bool slalomScenarioItems;

    public ScenarioSlalomType scenarioSlalomType;

    public bool chainSlalomWithLastScenario;

    public ScenarioDataType scenarioDataType;

    public float[] scenarioData;

    /// <summary>
    /// These defaults apply to each new instance: three warning lane slots all set to None, and
    /// start and end buffers of 50.
    /// </summary>
    public ScenarioSetup()
    {
        warningLaneTypes = new LaneTypes[3]
        {
            LaneTypes.None,
            LaneTypes.None,
            LaneTypes.None
        };
        startBuffer = 50f;
        endBuffer = 50f;
    }
}

[Serializable]
public class GiftStruct
{
    public GameObject leftGift;

    public GameObject rightGift;
}

[Serializable]
public class RandomCoinScenario
{
    public float[] positions;

    public int chance;

    public float spacing;

    public float endBufferMin;

    public float endBufferMax;

    /// <summary>
    /// Arrays are reference types, so positions keeps the caller's array itself, and later changes
    /// made through that array show up here.
    /// </summary>
    public RandomCoinScenario(float[] _positions, int _chance, float _spacing, float _endBufferMin, float _endBufferMax)
    {
        positions = _positions;
        chance = _chance;
        spacing = _spacing;
        endBufferMin = _endBufferMin;
        endBufferMax = _endBufferMax;
    }
}
