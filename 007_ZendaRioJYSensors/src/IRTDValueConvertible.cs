namespace ZendaRio.JY.Sensors
{
    /// <summary>
    /// 表示RTD传感器(电阻温度检测器)的值能够使用传感器的电阻和温度之间的关系进行转换
    /// </summary>
    internal interface IRTDValueConvertible
    {
        /// <summary>
        /// 使用传感器的电阻和温度之间的相关性，将温度值转换为电阻值
        /// </summary>
        /// <param name="temperature">按摄氏度为单位的温度</param>
        /// <returns>按欧姆为单位的电阻值</returns>
        double ConvertTemperatureToResistance(double temperature);

        /// <summary>
        /// 使用传感器的电阻和温度之间的相关性，将电阻值转换为温度值
        /// </summary>
        /// <param name="resistance">按欧姆为单位的电阻值</param>
        /// <returns>按摄氏度为单位的温度</returns>
        double ConvertResistanceToTemperature(double resistance);
    }
}
