//Custom Unity events with input parameter
using UnityEngine;
using UnityEngine.Events;


// On custom class "String"
[System.Serializable]
public class UnityEventString : UnityEvent<string>{

}

//on custom class "Color"
[System.Serializable]
public class UnityEventColor : UnityEvent<Color>
{

}

//on custom class "Sprite"
[System.Serializable]
public class UnityEventSprite : UnityEvent<Sprite>
{

}

//on custom class "Float"
[System.Serializable]
public class UnityEventFloat : UnityEvent<float>
{

}

//on custom class "Double"
[System.Serializable]
public class UnityEventDouble : UnityEvent<double>
{

}
