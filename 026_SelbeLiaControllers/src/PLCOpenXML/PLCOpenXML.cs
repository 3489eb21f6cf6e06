namespace PLCOpenXML {
    using System.Xml.Serialization;
    
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum pouType {
        
        /// <remarks/>
        function,
        
        /// <remarks/>
        functionBlock,
        
        /// <remarks/>
        program,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum edgeModifierType {
        
        /// <remarks/>
        none,
        
        /// <remarks/>
        falling,
        
        /// <remarks/>
        rising,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum storageModifierType {
        
        /// <remarks/>
        none,
        
        /// <remarks/>
        set,
        
        /// <remarks/>
        reset,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum bodyFBDActionBlockActionQualifier {
        
        /// <remarks/>
        P1,
        
        /// <remarks/>
        N,
        
        /// <remarks/>
        P0,
        
        /// <remarks/>
        R,
        
        /// <remarks/>
        S,
        
        /// <remarks/>
        L,
        
        /// <remarks/>
        D,
        
        /// <remarks/>
        P,
        
        /// <remarks/>
        DS,
        
        /// <remarks/>
        DL,
        
        /// <remarks/>
        SD,
        
        /// <remarks/>
        SL,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum addDataDataHandleUnknown {
        
        /// <remarks/>
        preserve,
        
        /// <remarks/>
        discard,
        
        /// <remarks/>
        implementation,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum accessType {
        
        /// <remarks/>
        readOnly,
        
        /// <remarks/>
        readWrite,
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum ItemChoiceType {
        
        /// <remarks/>
        FBD,
        
        /// <remarks/>
        IL,
        
        /// <remarks/>
        LD,
        
        /// <remarks/>
        SFC,
        
        /// <remarks/>
        ST,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    public enum ItemChoiceType1
    {

        /// <remarks/>
        ANY,

        /// <remarks/>
        ANY_BIT,

        /// <remarks/>
        ANY_DATE,

        /// <remarks/>
        ANY_DERIVED,

        /// <remarks/>
        ANY_ELEMENTARY,

        /// <remarks/>
        ANY_INT,

        /// <remarks/>
        ANY_MAGNITUDE,

        /// <remarks/>
        ANY_NUM,

        /// <remarks/>
        ANY_REAL,

        /// <remarks/>
        ANY_STRING,

        /// <remarks/>
        BOOL,

        /// <remarks/>
        BYTE,

        /// <remarks/>
        DATE,

        /// <remarks/>
        DINT,

        /// <remarks/>
        DT,

        /// <remarks/>
        DWORD,

        /// <remarks/>
        INT,

        /// <remarks/>
        LINT,

        /// <remarks/>
        LREAL,

        /// <remarks/>
        LWORD,

        /// <remarks/>
        REAL,

        /// <remarks/>
        SINT,

        /// <remarks/>
        TIME,

        /// <remarks/>
        TOD,

        /// <remarks/>
        UDINT,

        /// <remarks/>
        UINT,

        /// <remarks/>
        ULINT,

        /// <remarks/>
        USINT,

        /// <remarks/>
        WORD,

        /// <remarks/>
        array,

        /// <remarks/>
        derived,

        /// <remarks/>
        @enum,

        /// <remarks/>
        pointer,

        /// <remarks/>
        @string,

        /// <remarks/>
        @struct,

        /// <remarks/>
        subrangeSigned,

        /// <remarks/>
        subrangeUnsigned,

        /// <remarks/>
        wstring,
    }
}
