/*
 * Contract for a detection strategy, exposing its name, description, class, data and two
 * JavaScript function names.
 */
using fr_ixvitor_evremex_model;
using System;

namespace obtaza
{
    public  interface DetectionStrategy
    {
        String getName();
        String getDescription();
        String getClass();
        data2 getData();
        String getInputJavascriptFunctionToCall();
        String getOutputJavascriptFunctionToCall();
    }
}
