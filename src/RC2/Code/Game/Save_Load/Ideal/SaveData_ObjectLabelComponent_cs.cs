//------------------------------------//
//  CLASS: SaveData_ObjectLabelComponent
// 
//  Use for saving and loading data
//  relating to the text of an
//  object's label.
//------------------------------------//
public class SaveData_ObjectLabelComponent
{
    public const int Format = 1;
    
    // Actual Data Below
    //------------------
    
    public string m_labelText;

    // Used when saving
    public SaveData_ObjectLabelComponent()
    {
        
    }

    // Used when loading
    public SaveData_ObjectLabelComponent( GGBinaryReader r ) { Read( r ); }



    /// <summary>
    /// The label text is the only field. Read loads it only for a stored version of 1 or later.
    /// </summary>
    public void Write( GGBinaryWriter w )
    {
        w.Write( Format );
        
        w.Write( m_labelText );
    }
    

    public void Read( GGBinaryReader r )
    {
        int version = r.Read<int>();
        
        if ( version >= 1 )
        {
            m_labelText = r.Read< string >();
        }
    }

}
