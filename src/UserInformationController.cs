using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UserInformationController : MonoBehaviour
{
    /// <summary>
    /// The information object.
    /// </summary>
    public GameObject InformationObject;
    /// <summary>
    /// The verification code ID.
    /// </summary>
    string VerificationCodeID = string.Empty;
    /// <summary>
    /// The wait verification code time.
    /// </summary>
    private int WaitVerificationCodeTime;
    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        SetUserInfromation();
        //Show information
        InformationObject.SetActive(true);
    }
    /// <summary>
    /// Sets the user infromation.
    /// </summary>
    public void SetUserInfromation()
    {
        InformationObject.transform.Find("ShowInformation/UsreName/UserNmaeText").GetComponent<Text>().text = UserDataHelper.User_Name;
        InformationObject.transform.Find("ShowInformation/PeopleName/PeopleNameText").GetComponent<Text>().text = UserDataHelper.PeopleName;
        InformationObject.transform.Find("ShowInformation/PhoneNumber/PhoneNumberText").GetComponent<Text>().text = UserDataHelper.PhoneNumber;
        InformationObject.transform.Find("ShowInformation/Sex/SexText").GetComponent<Text>().text = UserDataHelper.Sex;
    }
    /// <summary>
    /// Modifies the information show.
    /// </summary>
    public void ModifyInformationShow()
    {
        InformationObject.transform.Find("ShowInformation").gameObject.SetActive(false);
        InformationObject.transform.Find("ModifyInformation").gameObject.SetActive(true);

        InformationObject.transform.Find("ModifyInformation/PeopleName/InputField").GetComponent<InputField>().text = UserDataHelper.PeopleName;
        if (UserDataHelper.Sex.ToLower() == "man" || UserDataHelper.Sex == string.Empty)
        {
            InformationObject.transform.Find("ModifyInformation/Sex/1").GetComponent<Toggle>().isOn = true;
        }
        else
        {
            InformationObject.transform.Find("ModifyInformation/Sex/0").GetComponent<Toggle>().isOn = true;
        }
    }
    /// <summary>
    /// Modifies the information close.
    /// </summary>
    public void ModifyInformationClose()
    {
        InformationObject.transform.Find("ShowInformation").gameObject.SetActive(true);
        InformationObject.transform.Find("ModifyInformation").gameObject.SetActive(false);
    }
    /// <summary>
    /// Modifies the information sumbit.
    /// </summary>
    public void ModifyInformation_Sumbit()
    {
        string sex = string.Empty;
        if (InformationObject.transform.Find("ModifyInformation/Sex/1").GetComponent<Toggle>().isOn)
        {
            sex = "Man";
        }
        else if (InformationObject.transform.Find("ModifyInformation/Sex/0").GetComponent<Toggle>().isOn)
        {
            sex = "Woman";
        }
        string PeopleName = InformationObject.transform.Find("ModifyInformation/PeopleName/InputField").GetComponent<InputField>().text;

        StartCoroutine(SumbitInformation(PeopleName, sex));  
    }
    /// <summary>
    /// Sumbits the information.
    /// </summary>
    /// <returns>The information.</returns>
    /// <param name="people_name">People name.</param>
    /// <param name="sex">Sex.</param>
    IEnumerator SumbitInformation(string people_name, string sex)
    {
        UguiWaitingBox.Show("Submit...");
        WWWForm message = new WWWForm();
        message.AddField("a", "modify");
        if (people_name != string.Empty)
        {
            message.AddField("nickname", people_name);
        }
        message.AddField("xingbie", sex);
        message.AddField("name", UserDataHelper.User_Name);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            switch (NetworkObject.text)
            {
                case "1":
                    UguiMessageBox.Show("Message", "Information modification success", UguiMessageButtonStyle.Ok, (MessageButton) =>
                    {
                        if (people_name != string.Empty)
                        {
                            UserDataHelper.PeopleName = people_name;
                        }
                        UserDataHelper.Sex = sex;
                        ModifyInformationClose();
                        SetUserInfromation();
                    }
                    );
                    break;
                case "-1":
                    UguiMessageBox.Show("Message", "Information modification failed, please try again");
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("Message", "Network connection error, please try again");
        }
    }
    /// <summary>
    /// Modifies the phone number show.
    /// </summary>
    public void ModifyPhoneNumberShow()
    {
        InformationObject.transform.Find("ShowInformation").gameObject.SetActive(false);
        InformationObject.transform.Find("ModifyPhoneNumber").gameObject.SetActive(true);
    }
    /// <summary>
    /// Selects the coutry code.
    /// </summary>
    /// <param name="CoutryCodeText">Coutry code text.</param>
    public void SelectCoutryCode(Text CoutryCodeText)
    {
        CoutryCodeController.OpenCoutryCode(CoutryCodeText, true);
    }
    /// <summary>
    /// Gets the verification code_ click.
    /// </summary>
    /// <param name="Btn">Button.</param>
    public void GetVerificationCode_Click(Button Btn)
    {
        string PhoneNumber = InformationObject.transform.Find("ModifyPhoneNumber/PhoneNumber/InputField").GetComponent<InputField>().text;
        string CoutryCode = InformationObject.transform.Find("ModifyPhoneNumber/CoutryCode/Button/Text").GetComponent<Text>().text.Split('+')[1];
        if (CoutryCode != string.Empty)
        {
            if (PhoneNumber != string.Empty)
            {
                Btn.interactable = false;
                StartCoroutine(GetVerificationCode(Btn, CoutryCode, PhoneNumber));
            }
            else
            {
                UguiMessageBox.Show("Message", "Please enter your phone number");
            }
        }
        else
        {
            UguiMessageBox.Show("Message", "Please select country code");
        }
    }
    /// <summary>
    /// Gets the verification code.
    /// </summary>
    /// <returns>The verification code.</returns>
    /// <param name="Btn">Button.</param>
    /// <param name="CoutryCode">Coutry code.</param>
    /// <param name="PhoneNumber">Phone number.</param>
    IEnumerator GetVerificationCode(Button Btn, string CoutryCode, string PhoneNumber)
    {
        UguiWaitingBox.Show("Get verification code...");
        yield return null;
        VerificationCodeID = string.Empty;
        WWWForm message = new WWWForm();
        message.AddField("a", "message");
        message.AddField("coutrycode", CoutryCode);
        message.AddField("tel", PhoneNumber);
        message.AddField("brandid", UserDataHelper.Brand);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            switch (NetworkObject.text)
            {
                case "-1":
                    UguiMessageBox.Show("Message", "Verification code failed, please try again");
                    break;
                default:
                    VerificationCodeID = NetworkObject.text;
#if UNITY_EDITOR
                    Debug.Log(VerificationCodeID);
#endif
                    WaitVerificationCodeTime = 60;
                    string LastText = "S";
                    while (WaitVerificationCodeTime > 0)
                    {
                        Btn.transform.Find("Text").GetComponent<Text>().text = WaitVerificationCodeTime.ToString() + LastText;
                        yield return new WaitForSeconds(1);
                        WaitVerificationCodeTime--;
                    }
                    Btn.transform.Find("Text").GetComponent<Text>().text = "Get verification code";
                    break;
            }
            Btn.interactable = true;
        }
        else
        {
            Btn.interactable = true;
            UguiMessageBox.Show("Message", "Network error, please try again");
        }
    }
    /// <summary>
    /// Modifies the phone number close.
    /// </summary>
    public void ModifyPhoneNumberClose()
    {
        InformationObject.transform.Find("ShowInformation").gameObject.SetActive(true);
        InformationObject.transform.Find("ModifyPhoneNumber").gameObject.SetActive(false);
        InformationObject.transform.Find("ModifyPhoneNumber/PhoneNumber/InputField").GetComponent<InputField>().text = string.Empty;
        InformationObject.transform.Find("ModifyPhoneNumber/Verification/InputField").GetComponent<InputField>().text = string.Empty;
    }
    /// <summary>
    /// Modifies the phone number sumbit.
    /// </summary>
    public void ModifyPhoneNumber_Sumbit()
    {
        string PhoneNumber = InformationObject.transform.Find("ModifyPhoneNumber/PhoneNumber/InputField").GetComponent<InputField>().text;
        string Verification = InformationObject.transform.Find("ModifyPhoneNumber/Verification/InputField").GetComponent<InputField>().text;
        string CoutryCode = InformationObject.transform.Find("ModifyPhoneNumber/CoutryCode/Button/Text").GetComponent<Text>().text.Split('+')[1];
        if (CoutryCode != string.Empty)
        {
            if (PhoneNumber != string.Empty)
            {
                if (Verification != string.Empty)
                {
                    if (VerificationCodeID != string.Empty)
                    {
                        StartCoroutine(SumbitPhoneNumber(CoutryCode, PhoneNumber, Verification, VerificationCodeID));
                    }
                    else
                    {
                        UguiMessageBox.Show("Message", "Please get the verification code");
                    }
                }
                else
                {
                    UguiMessageBox.Show("Message", "Please enter the verification code");
                }
            }
            else
            {
                UguiMessageBox.Show("Message", "Please enter your new phone number");
            }
        }
        else
        {
            UguiMessageBox.Show("Message", "Please select country code");
        }
    }
    /// <summary>
    /// Sumbits the phone number.
    /// </summary>
    /// <returns>The phone number.</returns>
    /// <param name="coutrycode">Coutrycode.</param>
    /// <param name="phone_number">Phone number.</param>
    /// <param name="verification_cade">Verification cade.</param>
    /// <param name="verification_codeid">Verification codeid.</param>
    IEnumerator SumbitPhoneNumber(string coutrycode, string phone_number, string verification_cade, string verification_codeid)
    {
        Debug.Log(phone_number);
        UguiWaitingBox.Show("Submit...");
        yield return null;
        WWWForm message = new WWWForm();
        message.AddField("a", "modifytel");
        message.AddField("VerificationCode", verification_cade);
        message.AddField("VerificationId", verification_codeid);
        message.AddField("tel", phone_number);
        message.AddField("coutrycode", coutrycode);
        message.AddField("name", UserDataHelper.User_Name);
        WWW NetworkObject = new WWW(LoginController.NetworkApi, message);
        yield return NetworkObject;
        UguiWaitingBox.Close();

        if (string.IsNullOrEmpty(NetworkObject.error))
        {
            switch (NetworkObject.text)
            {
                case "1":
                    UguiMessageBox.Show("Message", "Phone number changed successfully", UguiMessageButtonStyle.Ok, (MessageButton) =>
                    {
                        UserDataHelper.PhoneNumber = phone_number;
                        ModifyPhoneNumberClose();
                        SetUserInfromation();
                    }
                    );
                    break;
                case "-1":
                    UguiMessageBox.Show("Message", "Phone number modification failed");
                    break;
            }
        }
        else
        {
            UguiMessageBox.Show("Message", "Network error, please try again");
        }
    }
}
