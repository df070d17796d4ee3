//------------------------------------//
//  CLASS: SaveData_InnerMetrics
// 
//  Used for saving and loading the
//  SaveData_InnerMetrics object. 
//------------------------------------//
public class SaveData_InnerMetrics : BrataRen.MergeDragons.IBinarySerialization
{
    /// <summary>
    /// Read checks the stored value in steps from 1 to 5, and each step reads fields that sit after
    /// the previous step's fields in the record.
    /// </summary>
    public const int Format = 5;
    
    private const string k_saveFileName = "_InnerMetrics";
    
    /// <summary>
    /// With k_saveFileName these give "_InnerMetrics.txt", "_InnerMetrics_TEMP.txt" and
    /// "_InnerMetrics_BACKUP.txt".
    /// </summary>
    public static string SaveFileName       { get { return k_saveFileName + ".txt"; } }
    public static string TempSaveFileName   { get { return k_saveFileName + "_TEMP.txt"; } }
    public static string BackupSaveFileName { get { return k_saveFileName + "_BACKUP.txt"; } }
    
    // Actual Data Below
    //------------------
    public bool MetricsOn = true;
    
    public int GemsSpent;
    public int GemsPurchased;
    public int NumPurchasesMade;
    public int NumAdsWatched;
    public int DollarsSpent;
    public int DollarsSpentVerified;
    public bool HasEverFailedIapVerification;
    
    public TimeStamp TimeStamp_FirstSession = new TimeStamp();   
    /// <summary>
    /// Unlike the other stamps this starts null. It is saved and loaded only when NumPurchasesMade
    /// is above zero, so it can still be null after a load with no purchases.
    /// </summary>
    public TimeStamp TimeStamp_MostRecentSpend;
    public TimeStamp TimeStamp_MostRecentAdDialog = new TimeStamp();
    
    // used when saving
    public SaveData_InnerMetrics() {}

    // used when loading
    public SaveData_InnerMetrics( GGBinaryReader r ) { Read( r ); }


    public void Write( GGBinaryWriter w )
    {
        w.Write( Format );

        w.Write( GemsSpent );
        w.Write( GemsPurchased );
        w.Write( NumPurchasesMade );
        w.Write( NumAdsWatched );
        w.Write( MetricsOn );
        TimeStamp_FirstSession.Write( w );

        // The spend stamp is in the stream only when NumPurchasesMade is above zero, and Read
        // applies the same test to the count it has just read, so the two must stay in step. A
        // missing stamp is reported and replaced with a new TimeStamp, because leaving it out
        // would shift every later field.
        if ( NumPurchasesMade > 0 )
        {
            if ( TimeStamp_MostRecentSpend == null )
            {
                GuiManager.ErrorMessage( "NumPurchasesMade is " + NumPurchasesMade + ", but TimeStamp_MostRecentSpend is null. Setting to default value of now." );
                TimeStamp_MostRecentSpend = new TimeStamp();
            }
            TimeStamp_MostRecentSpend.Write( w );
        }

        TimeStamp_MostRecentAdDialog.Write( w );
        
        w.Write( DollarsSpent );
        w.Write( HasEverFailedIapVerification );
        
        // The eventSent flags are declared at the end of the class but written here, in the
        // position that Read's version 4 block expects.
        w.Write( eventSentLevel10Complete );
        w.Write( eventSentLevel20Complete );
        w.Write( eventSentLevel30Complete );
        w.Write( eventSentLevel100Complete );
        w.Write( eventSentFirstPurchase );
        w.Write( eventSentDay30 );
        w.Write( eventSentDay7 );
        w.Write( DollarsSpentVerified );
    }


    public void Read( GGBinaryReader r )
    {
        int version = r.Read<int>();
        if ( version >= 1 )
        {
            GemsSpent = r.Read<int>();
            GemsPurchased = r.Read<int>();
            NumPurchasesMade = r.Read<int>();
            NumAdsWatched = r.Read<int>();
            MetricsOn = r.Read<bool>();
            TimeStamp_FirstSession = new TimeStamp( r );
            if ( NumPurchasesMade > 0 )
            {
                TimeStamp_MostRecentSpend = new TimeStamp( r );
            }
        }

        if ( version >= 2 )
        {
            TimeStamp_MostRecentAdDialog = new TimeStamp( r );
        }

        if ( version >= 3 )
        {
            DollarsSpent = r.Read<int>();
            HasEverFailedIapVerification = r.Read<bool>();
        }

        if ( version >= 4 )
        {
            eventSentLevel10Complete = r.Read<bool>();
            eventSentLevel20Complete = r.Read<bool>();
            eventSentLevel30Complete = r.Read<bool>();
            eventSentLevel100Complete = r.Read<bool>();
            eventSentFirstPurchase = r.Read<bool>();
            eventSentDay30 = r.Read<bool>();
            eventSentDay7 = r.Read<bool>();
        }

        if ( version >= 5 )
        {
            DollarsSpentVerified = r.Read<int>();
            // For a save holding 0 verified dollars but some dollars spent, half the spent amount
            // is used. A DollarsSpent of 9 gives 4 through integer division.
            if( DollarsSpentVerified == 0 && DollarsSpent > 0 )
            {
                DollarsSpentVerified = DollarsSpent / 2;
            }
        }
    }


    /// <summary>
    /// These flags stay false when loading records older than version 4.
    /// </summary>
    public bool eventSentLevel10Complete    = false;
    public bool eventSentLevel20Complete    = false;
    public bool eventSentLevel30Complete    = false;
    public bool eventSentLevel100Complete   = false;
    public bool eventSentFirstPurchase      = false;
    public bool eventSentDay30              = false;
    public bool eventSentDay7               = false;
}
