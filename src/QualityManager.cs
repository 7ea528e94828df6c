/*
 * Holds the game's current quality level and a processing-time value that other code reads and
 * sets through the static Instance. Awake registers the first instance and starts it at
 * highQuality. A later instance stays unregistered and keeps the enum's default, lowQuality.
 */
using UnityEngine;

public class QualityManager : BaseManager {
	
    public enum QualitySet {
        lowQuality,
        mediumQuality,
        highQuality,
    }

    #region Variables
    QualitySet mCurrentQuality;
    private float mTimeProcess = 0f;
    static QualityManager instance;
    #endregion

    #region AcessorMethods
    public QualitySet CurrentQuality
    {
        get { return mCurrentQuality; }
        set { mCurrentQuality = value; }
    }

    public float TimeProcess 
    {
        get { return mTimeProcess; }
        set { mTimeProcess = value; }
    }

    public static QualityManager Instance {
        get { return instance; }
    }
    #endregion

    #region UnityMethods
    void Awake() {
        if(instance == null) {
            instance = this;
            mCurrentQuality = QualityManager.QualitySet.highQuality;
        }
    }
    #endregion
}
