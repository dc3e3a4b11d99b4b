/*
 * Simulates one car's gearbox and engine from keyboard input and drives its HUD. Each frame,
 * Update handles the shift and nitro keys while time is running, derives road speed from engine
 * speed and the current gear ratio, advances engine speed, then refreshes the text, the four-digit
 * counter and the needle. Shifting recomputes engine speed so that road speed stays continuous.
 * The gear, speed and engineSpeed properties clamp every write to their ranges.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIController : MonoBehaviour
{
    public KeyCode key;
    public KeyCode nitro;
    public Text textSpeed;
    public Text textEngineSpeed;
    public Text textGear;

    public Text T1, T2, T3, T4;

    public Image TransmissionImage;
    public Sprite[] TransmissionSprite;

    float speedBeforeNitro;
    /// <summary>
    /// Starts true and is only cleared by Nitro, so nitro works once per car.
    /// </summary>
    bool canUseNitro;
    bool nitroIsActive;

    public GameObject nitroObj;
    public GameObject arrow;

    int _gear;
    public int gear
    {
        get
        {
            return _gear;
        }
        set
        {
            if (value < 0)
            {
                _gear = 0;
            }
            else if (value > maxGear)
            {
                _gear = maxGear;
            }
            else
            {
                _gear = value;
            }
        }
    }

    float _speed;
    public float speed
    {
        get
        {
            return _speed;
        }
        set
        {
            if (value < 0)
            {
                _speed = 0;
            }
            else if (value > maxSpeed)
            {
                _speed = maxSpeed;
            }
            else
            {
                _speed = value;
            }
        }
    }

    float _engineSpeed;
    public float engineSpeed
    {
        get
        {
            return _engineSpeed;
        }
        set
        {
            if (value < 0)
            {
                _engineSpeed = 0;
            }
            else if (value > maxEngineSpeed)
            {
                _engineSpeed = maxEngineSpeed;
            }
            else
            {
                _engineSpeed = value;
            }
        }
    }


    float gearRatio;
    int maxGear = 5;
    int maxSpeed = 300;
    int maxEngineSpeed = 8000;

    void Start()
    {
        gear = 0;
        speed = 0;
        engineSpeed = 0;
        speedBeforeNitro = 0;
        canUseNitro = true;
        nitroObj.SetActive(false);
    }

    void Update()
    {

        if (Input.GetKeyDown(key) && Time.timeScale > 0)
        {
            GearUp();
        }

        if (Input.GetKeyDown(nitro) && Time.timeScale > 0 && canUseNitro)
        {
            Nitro();
        }
       
        // maxEngineSpeed / 180 is integer division and gives 44, so the needle sits at 120 degrees
        // at 0 rpm and about -61.8 at 8000.
        arrow.transform.eulerAngles = new Vector3(0, 0 ,-(engineSpeed / (maxEngineSpeed / 180) ) + 120);

        // Uses the engine speed left by the previous frame's Engine call, since Engine runs
        // afterwards; for example, 4000 rpm in gear 2 (ratio 1.6) gives 64.
        speed = (engineSpeed / 100) * gearRatio;

        Engine();
        Text();
        Schetchik();
    }
    void Nitro()
    {
        speedBeforeNitro = engineSpeed;
        // The coroutine keeps the extra engine push active for three seconds while the nitro
        // object is shown.
        StartCoroutine(FasterThenLight());  
        canUseNitro = false;
        nitroObj.SetActive(true);
    }

    public IEnumerator FasterThenLight()
    {
        nitroIsActive = true;  
        yield return new WaitForSeconds(3);
        nitroIsActive = false;         
            nitroObj.SetActive(false);
    }


    void Schetchik()
    {
        // Splits the truncated engine speed into four decimal digits, so 2666.7 shows 2, 6, 6, 6;
        // the 8000 cap fits in four digits.
        int digits = (int)engineSpeed;
        T4.text = string.Empty + digits % 10;
        digits /= 10;
        T3.text = string.Empty + digits % 10;
        digits /= 10;
        T2.text = string.Empty + digits % 10;
        digits /= 10;
        T1.text = string.Empty + digits % 10;
        digits /= 10;
    }

    void Text()
    {
        if (textGear != null)
        {
            textGear.text = "Gear = " + gear;
            textSpeed.text = "Speed = " + speed;
            textEngineSpeed.text = "EngineSpeed = " + engineSpeed;
        }
    }

    void Engine()
    {
        // In neutral, engine speed stays unchanged.
        if (gear > 0)
        {
            float engineSpeedTemp = 0;

            // === temp engine speed === // 
            engineSpeedTemp = engineSpeed / 16 * 2;
            engineSpeedTemp += 900 - speed * 6;
            if (nitroIsActive)
            {
                engineSpeedTemp += 2000;
            }
            // Scales the term by speed / (gearRatio * 80); at zero speed it vanishes and the next
            // line adds 1000, so from rest in gear 1 the engine gains 1000 per second.
            engineSpeedTemp *= speed * 2 / (gearRatio * 80 * 2);
            engineSpeedTemp += Mathf.Clamp(1000 - speed * 20, 0, 1000);

            // === apply engine speed === // 
            engineSpeed += engineSpeedTemp * Time.deltaTime;
        }
    }
    void GearRatio()
    {
        switch (gear)
        {
            case 0:
                gearRatio = 0;
                // TransmissionSprite needs at least six entries, one for each gear from 0 to 5.
                TransmissionImage.sprite = TransmissionSprite[0];
                break;
            case 1:
                gearRatio = 1f;
                TransmissionImage.sprite = TransmissionSprite[1];
                break;
            case 2:
                gearRatio = 1.6f;
                TransmissionImage.sprite = TransmissionSprite[2];
                break;
            case 3:
                gearRatio = 2.4f;
                TransmissionImage.sprite = TransmissionSprite[3];
                break;
            case 4:
                gearRatio = 3.2f;
                TransmissionImage.sprite = TransmissionSprite[4];
                break;
            case 5:
                gearRatio = 4f;
                TransmissionImage.sprite = TransmissionSprite[5];
                break;
        }
    }


    public void GearUp()
    {
        if (gear < maxGear)
        {
            gear++;
            GearRatio();
            // Keeps road speed unchanged across the shift: 64 in gear 2 becomes 6400 / 2.4, about
            // 2667 rpm in gear 3.
            engineSpeed = (speed * 100) / gearRatio;
        }
    }
}
