/*
 * Samples Unity input every update while the application is playing and stores it in the inherited
 * float Value: a button as 0 or 1, an axis reading as is, or, for Stick, the direction of two axes
 * as an angle in degrees. ReadFromConfig loads the input settings from Config and sets the Min and
 * Max range for the chosen mode. WriteToConfig stores those settings back before the base class
 * writes its own.
 */
using UnityEngine;
using SageInternal;


namespace SageInternal
{
	//-----------------------------------------------------------------------------
	// Sage Input Variable
	//
	// A variable driven by player input (either via key, mouse, or gamepad)
	//-----------------------------------------------------------------------------
	public class SageInputVariable : SageFloatVariable
	{
		private SageInputType m_eInputType = SageInputType.Axis;
		private string m_szInputName1 = string.Empty;
		private string m_szInputName2 = string.Empty;
		private float m_fThreshold = 0.1f;

		public SageInputType InputType { get{ return m_eInputType; } set{ m_eInputType = value; } }
		public string InputName1 { get{ return m_szInputName1; } set{ m_szInputName1 = value; } }
		public string InputName2 { get{ return m_szInputName2; } set{ m_szInputName2 = value; } }
		public float Threshold { get{ return m_fThreshold; } set{ m_fThreshold = value; } }

		public override SageVariableType VariableType { get { return SageVariableType.Input; } }

		public override void Update(float deltaTime)
		{
			if (Application.isPlaying) {
				switch (m_eInputType) {
				case SageInputType.Button: 
					if (m_szInputName1.Length > 0){
						Value = Input.GetButton(m_szInputName1) ? 1 : 0;
					} 
					break;
				
				case SageInputType.Axis: 
					if (m_szInputName1.Length > 0){
						Value = Input.GetAxis(m_szInputName1);
					} 
					break;
				 
				case SageInputType.Stick: 
					if (m_szInputName1.Length > 0 && m_szInputName2.Length > 0){
						Vector2 direction = new Vector2(Input.GetAxis(m_szInputName1), Input.GetAxis(m_szInputName2));
						// When the stick's magnitude is below Threshold, Value is not assigned, so
						// it keeps the last angle it was given.
						if( (!Application.isPlaying && SageFactory.LibraryDebugActive) || direction.magnitude >= Threshold)
						{
							Value = GetDirectionFromAxis(direction);
						}
					} 
					break;
				} 
			} // if (Application.isPlaying)
			
			base.Update(deltaTime);
		} 
		
		/// <summary>
		/// Swapping the axes gives newAngle = PI/2 - atan(y/x) in radians, which is then converted
		/// to degrees. For example, (0,1) gives 0, (1,0) gives 90 and (-1,0) gives -90.
		/// </summary>
		public float GetDirectionFromAxis(Vector2 axis)
		{
			if (axis == Vector2.zero) { 
				return 0; 
			}

			axis.Normalize(); 

			float tempAxis = axis.x;
			axis.x = axis.y;
			axis.y = tempAxis; 
			
			float newAngle = (Mathf.PI -  (Mathf.Atan(axis.x / axis.y) + (Mathf.PI * 0.5f)));
			
			// The negative branch shifts the angle by -PI so that leftward inputs land in the
			// negative half of the -180 to 180 range.
			if (axis.y < 0) { 
				newAngle -= Mathf.PI; 
			} 
			
			// The constant 57.29578 is 180/PI, the number of degrees in one radian.
			return (57.29578f * newAngle); 
		} 

		public override void ReadFromConfig(SageVariableConfig config)
		{
			base.ReadFromConfig(config);

			// Get adds any missing key with the current value, so reading also seeds the config
			// with defaults.
			InputType = (SageInputType)Config.Ints.Get("InputType", (int)InputType);
			InputName1 = Config.Strings.Get("InputName1", InputName1);
			InputName2 = Config.Strings.Get("InputName2", InputName2);
			Threshold = Config.Floats.Get("Threshold", Threshold);

			DefaultValue = 0.0f;

			// These ranges match what Update can produce in each mode.
			switch (InputType) {
			case SageInputType.Button: 
				Min = 0; 
				Max = 1; 
				break; 
			
			case SageInputType.Axis: 
				Min = -1; 
				Max = 1; 
				break; 
			
			case SageInputType.Stick: 
				Min = -180; 
				Max = 180; 
				break; 
			}  
		}
		
		public override SageVariableConfig WriteToConfig()
		{
			Config.Ints.Set("InputType", (int)InputType);
			Config.Strings.Set("InputName1", InputName1);
			Config.Strings.Set("InputName2", InputName2);
			Config.Floats.Set("Threshold", Threshold);

			DefaultValue = 0.0f;

			return base.WriteToConfig();
		}
	}
}
