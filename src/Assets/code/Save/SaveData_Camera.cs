/*
 * Saves and restores the camera's position and orthographic size after a format number, reading
 * them back in the same order; a format below 1 only shows an error.
 */
using UnityEngine;

public class SaveData_Camera
{
    public const int Format = 1;

    public Vector3 m_position;
    public float m_orthographicSize;

	public SaveData_Camera() {}
	
	public SaveData_Camera(GGBinaryReader r)
	{
		Read(r);
	}
	
	public void Write(GGBinaryWriter w)
	{
		w.Write(Format); // 0
		w.Write(m_position);
		w.Write(m_orthographicSize);
	}
	
	public void Read(GGBinaryReader r)
	{
		int format = r.Read<int>();
        if (format >= Format)
        {
            m_position = r.Read<Vector3>();
            m_orthographicSize = r.Read<float>();
        }
        else
        {
            GuiManager.ErrorMessage("Unsupported save format (" + format + ") when loading: " + this);
        }
	}
}
