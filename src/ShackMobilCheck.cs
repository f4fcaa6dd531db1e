/*
 * Completes NC on every frame in which the chosen accelerometer axis rises by more than 0.8 since
 * the previous frame.
 */
using UnityEngine;

/*通过摇动水平方向校验抖动*/
public class ShackMobilCheck : MonoBehaviour
{
    private float previousAcc = 0;  //前一次的加速度
    private float currentAcc = 0;   //当前的加速度
    private float dAcc = 0;         //设备加速度变化值
    public bool shackY;
    public NodeController NC;
    void Update()
    {
        if (shackY)
        {
            currentAcc = Input.acceleration.y;  //y轴加速度随设备的摇动而波动
        }
        else
        {
            currentAcc = Input.acceleration.x;  //x轴加速度随设备的摇动而波动
        }
        dAcc = currentAcc - previousAcc;    //当前设备的加速度减去前一帧的加速度, 得到的值为设备变化值
        previousAcc = currentAcc;       //把当前的加速度赋值给前一个, 用于下一帧计算
        // Only a rise counts: going from -0.5 to 0.4 gives 0.9 and fires, while the same swing
        // back gives -0.9 and does not. previousAcc starts at 0.
        if (dAcc > 0.8f)
        {
            Debug.Log(dAcc);
            NC.CheckCompletion();
        }
    }
}
