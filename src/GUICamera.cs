using UnityEngine;

//This script must be attached to all cameras which will draw the GUI
[ExecuteInEditMode]
public class GUICamera : MonoBehaviour 
{
	Vector3 restorePos;
	Vector3 restoreScale;
	Quaternion restoreRotation;
    static float orthographicSize = 1.0f;
	Matrix4x4 restoreProjection = Matrix4x4.zero;
	bool revertFogState;
	
	//These properties will return proper matrixes for orthographic and perspective
	public static Matrix4x4 GetOrtho 
	{
		get 
		{
			// Width over height, e.g. 1920x1080 gives 1.78, so the box spans about -1.78..1.78
			// across and -1..1 up.
			float aspect = (float)Screen.width / (float)Screen.height;
			return Matrix4x4.Ortho( -orthographicSize * aspect, 
				                     orthographicSize * aspect, 
				                    -orthographicSize, 
				                     orthographicSize, 0.1f, 1000);
		}
	}	
	public static Matrix4x4 GetPerspective 
	{
		get 
		{
			float aspect = (float)Screen.width / (float)Screen.height;
			return Matrix4x4.Perspective(31, aspect, 0.3f, 1000);
		}
	}	

    void OnPreRender () 
	{
        revertFogState = RenderSettings.fog;

	}
	
	/// <summary>
	/// Fog is switched off while this camera draws the GUI and restored afterwards from the value
	/// saved in OnPreRender.
	/// </summary>
	void OnPostRender () 
	{
		//If this camera is disabled, we want the fog on!
		RenderSettings.fog = !enabled;
		
		GL.PushMatrix();
        GL.LoadProjectionMatrix(GetOrtho);
        GUIWrapper[] guiElems = null;
		// The element list belongs to GUIManager and is null while no instance exists, so the
		// check below is needed.
		guiElems = GUIManager.GetGUIElements;
		
		if (guiElems != null)
		{
			foreach (GUIWrapper guiElem in guiElems)
    	    {
    	        // Elements are drawn only when the camera's culling mask holds their layer's bit.
    	        if ((camera.cullingMask & (1 << guiElem.gameObject.layer)) != 0)
    	        {
    	            guiElem.DrawGUI(camera.cameraToWorldMatrix);
    	        }
    	    }
		}		
        GL.PopMatrix(); 
        RenderSettings.fog = revertFogState;
	}
}
