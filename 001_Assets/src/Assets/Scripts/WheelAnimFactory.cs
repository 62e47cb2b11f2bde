/*
 * Builds the wheel animation step named by the config's "type" string. Only the two target-seeking
 * kinds receive the spin result.
 */
using System.Collections.Generic;

public class WheelAnimFactory
{
    public static WheelAnimation CreateAnim(Dictionary<string, object> config, DailySpinResult result)
    {
        switch (config["type"] as string)
        {
            case ("interpolateRotateForDuration"):
                return new WheelAnimInterpolateRotateForDuration(config);
            case ("rotateForDuration"):
                return new WheelAnimRotateForDuration(config);
            case ("rotateToTarget"):
                return new WheelAnimRotateToTarget(config, result);
            case ("interpolateRotateToTarget"):
                return new WheelAnimInterpolateRotateToTarget(config, result);
        }

        // An unknown type, or a "type" value that is not a string, ends here, so callers get null.
        return null;
    }
}
