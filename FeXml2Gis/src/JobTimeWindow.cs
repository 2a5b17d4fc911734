using System;
using System.Xml.Serialization;
using System.ComponentModel;
 
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.3038")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
public class JobTimeWindow {
    
    private System.DateTime startField;
    
    private System.DateTime stopField;
    
    private double costField;
    
    private string idField;
 
    public override string ToString()
    {
        return Start.ToString("yyyy-MM-ddTHH:mm:ss") + " - " + Stop.ToString("yyyy-MM-ddTHH:mm:ss");
    }
 
    public JobTimeWindow()
    {
        this.costField = 0;
    }
    
    public System.DateTime Start
    {
        get
        {
            return this.startField;
        }
        set
        {
            this.startField = value;
        }
    }
    
    public System.DateTime Stop
    {
        get
        {
            return this.stopField;
        }
        set
        {
            this.stopField = value;
        }
    }
    
    [System.ComponentModel.DefaultValueAttribute(0)]
    public double Cost
    {
        get
        {
            return this.costField;
        }
        set
        {
            this.costField = value;
        }
    }
    
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Id
    {
        get
        {
            return this.idField;
        }
        set
        {
            this.idField = value;
        }
    }
}
