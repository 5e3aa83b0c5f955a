using UnityEngine;

public class LogoInit : MonoBehaviour {
    private int frameCount = 0;
    public bool readyToStart = true;

	// Use this for initialization
	void Start () {		
        configureQualitySettings();
        // Must run before the movie check, which reads DEVICE_GEN.
        GameMgr.detectDeviceGen();                
        ConfigureFog.configureShaders(ConfigureFog.DEFAULT_MIN_DEVICE_GEN_FOG);
        FileMgr.initDirectories();

        // play startup movie        
        if ( Application.platform != RuntimePlatform.Android && GameMgr.DEVICE_GEN != GameMgr.DEVICE_GEN1 ) {
            iPhoneUtils.PlayMovie("cm-logo2.mp4", Color.clear, iPhoneMovieControlMode.Hidden, iPhoneMovieScalingMode.AspectFill);
        }
	}    

    void Update() {        
        if ( readyToStart ) {
            ++ frameCount;
            // Equality rather than >= loads the scene only once, since the counter keeps rising
            // afterwards. Counting pauses while readyToStart is false.
            if ( frameCount == 5 ) {
                string sceneName = MyGameMgr.getStartGameSceneName();
                Debug.Log("loading scene: " + sceneName);
                Application.LoadLevel(sceneName);                
            }
        }
    }

    // configure:
    // android - check system memory to determine quality level to use (LOW, MEDIUM, HIGH)
    //           also check GPU for Tegra (which means use advanced shadows)
    private void configureQualitySettings() {        
        // configure quality level, medium on android devices with < 1 GB
        int qualityIndex = 0;
        // Memory is in megabytes: 768 gives index 1, and 1024 or more gives 2. Other platforms
        // keep index 0.
        if ( Application.platform == RuntimePlatform.Android ) {
            int sysMem = SystemInfo.systemMemorySize;
            if ( sysMem < 512 ) {
                qualityIndex = 0;
            } else if ( sysMem < 1024 ) {	
                qualityIndex = 1;
            } else {	
                qualityIndex = 2;
            }

            // android uses simple shadows unless the GPU is Tegra
            MyGameMgr.shadowMode = MyGameMgr.ShadowMode.SIMPLE;
            string gpu = SystemInfo.graphicsDeviceName;
            if ( gpu != null ) {                
                // Upper-casing makes the Tegra match case-insensitive.
                gpu = gpu.ToUpper();
                if ( gpu.Contains("TEGRA") ) {
                    MyGameMgr.shadowMode = MyGameMgr.ShadowMode.ADVANCED;
                    MyGameMgr.isTegra = true;
                }
            }
        }

        // Indexes 0 to 2 must exist among the project's quality levels, or names[] throws.
        print ("Setting quality level to index: " + qualityIndex + ", " + QualitySettings.names[qualityIndex]);
        QualitySettings.SetQualityLevel(qualityIndex, true);
    }
}
