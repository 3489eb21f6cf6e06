/*
 * Models a set of alternatives of an ASN.1 CHOICE of confirmed-service responses, where one object
 * is meant to carry a single alternative at a time. Each alternative pairs a value field ending in
 * an underscore with a boolean flag ending in _selected. A select method stores its argument in
 * the value field, raises its own flag and writes false to each other flag it lists, so after the
 * call only that alternative reads as chosen. The matching is...Selected method just returns the
 * flag, which lets a caller or coder pick the branch to read or encode.
 */
using org.bn.attributes;
using org.bn;
namespace MMS_ASN1_Model{
	public partial class ConfirmedServiceResponse : org.bn.coders.IASN1PreparedElement
	{
	    
	    
	      /// <summary>
	      /// Makes the scattered-access definition response the active alternative. It stores val,
	      /// raises its own flag, then lowers the others. There is no argument check, so a null val
	      /// is stored and still reported as selected. The value field of whatever alternative was
	      /// active before is not cleared; only its flag drops. Its old object therefore stays
	      /// reachable through that field, but the flags say to ignore it.
	      /// </summary>
	      public void selectDefineScatteredAccess(DefineScatteredAccess_Response val){
	             // The previous content of this field is replaced outright. Nothing here compares
	             // it with the old value, so selecting the same alternative twice simply
	             // overwrites the first value with the second.
	             defineScatteredAccess_ = val;
	             // The flag, not the value field, is what marks the alternative as chosen. A
	             // filled defineScatteredAccess_ with this flag false counts as not selected.
	             defineScatteredAccess_selected = true;
	            // The run of assignments that starts here lowers every competing flag. If even one
	            // stayed true, two branches would look chosen at once, breaking the
	            // one-alternative rule of a CHOICE. For example, if selectDeleteVariableAccess ran
	            // earlier, the write to deleteVariableAccess_selected further down turns it off,
	            // so isDeleteVariableAccessSelected() returns false afterwards.
	            status_selected = false;
	            getNameList_selected = false;
	            identify_selected = false;
	            rename_selected = false;
	            // Each of these writes is an independent bool store with no condition. Their order
	            // has no effect on the result; only the completeness of the list matters.
	            read_selected = false;
	            write_selected = false;
	            getVariableAccessAttributes_selected = false;
	            defineNamedVariable_selected = false;
	            // This is the flag tested by isGetScatteredAccessAttributesSelected. That method
	            // returns false from here on, even though getScatteredAccessAttributes_ may still
	            // hold an older object.
	            getScatteredAccessAttributes_selected = false;
	            deleteVariableAccess_selected = false;
	            defineNamedVariableList_selected = false;
	            getNamedVariableListAttributes_selected = false;
	            deleteNamedVariableList_selected = false;
	            defineNamedType_selected = false;
	            getNamedTypeAttributes_selected = false;
	            deleteNamedType_selected = false;
	            // The input and output flags are cleared like every other flag. Their getters,
	            // such as isInputSelected, therefore stop reporting true after this call.
	            input_selected = false;
	            output_selected = false;
	            takeControl_selected = false;
	            relinquishControl_selected = false;
	            // The semaphore-related alternatives are lowered as a block. Nothing is skipped
	            // even for alternatives that are rarely used, because a stale true in any of them
	            // would still compete with this selection.
	            defineSemaphore_selected = false;
	            deleteSemaphore_selected = false;
	            reportSemaphoreStatus_selected = false;
	            reportPoolSemaphoreStatus_selected = false;
	            reportSemaphoreEntryStatus_selected = false;
	            // The download and upload sequence flags come next. A sequence that was selected
	            // on this same object earlier loses its mark here, while its value field keeps the
	            // old object.
	            initiateDownloadSequence_selected = false;
	            downloadSegment_selected = false;
	            terminateDownloadSequence_selected = false;
	            initiateUploadSequence_selected = false;
	            uploadSegment_selected = false;
	            terminateUploadSequence_selected = false;
	            // Domain, program-invocation and file-fetch flags follow. They are lowered in the
	            // same way, with no dependence on which alternative was active before the call.
	            requestDomainDownload_selected = false;
	            requestDomainUpload_selected = false;
	            loadDomainContent_selected = false;
	            storeDomainContent_selected = false;
	            deleteDomain_selected = false;
	            getDomainAttributes_selected = false;
	            createProgramInvocation_selected = false;
	            deleteProgramInvocation_selected = false;
	            start_selected = false;
	            stop_selected = false;
	            resume_selected = false;
	            reset_selected = false;
	            kill_selected = false;
	            getProgramInvocationAttributes_selected = false;
	            obtainFile_selected = false;
	            // The event condition, action and enrollment flags are lowered next. The
	            // alarm-summary flags are lowered with them.
	            defineEventCondition_selected = false;
	            deleteEventCondition_selected = false;
	            getEventConditionAttributes_selected = false;
	            reportEventConditionStatus_selected = false;
	            alterEventConditionMonitoring_selected = false;
	            triggerEvent_selected = false;
	            defineEventAction_selected = false;
	            deleteEventAction_selected = false;
	            getEventActionAttributes_selected = false;
	            reportEventActionStatus_selected = false;
	            defineEventEnrollment_selected = false;
	            deleteEventEnrollment_selected = false;
	            alterEventEnrollment_selected = false;
	            reportEventEnrollmentStatus_selected = false;
	            getEventEnrollmentAttributes_selected = false;
	            acknowledgeEventNotification_selected = false;
	            getAlarmSummary_selected = false;
	            getAlarmEnrollmentSummary_selected = false;
	            // The journal and capability-list flags come next, then the file-service flags.
	            readJournal_selected = false;
	            writeJournal_selected = false;
	            initializeJournal_selected = false;
	            reportJournalStatus_selected = false;
	            createJournal_selected = false;
	            deleteJournal_selected = false;
	            getCapabilityList_selected = false;
	            fileOpen_selected = false;
	            fileRead_selected = false;
	            fileClose_selected = false;
	            fileRename_selected = false;
	            fileDelete_selected = false;
	            fileDirectory_selected = false;
	            additionalService_selected = false;
	            getDataExchangeAttributes_selected = false;
	            exchangeData_selected = false;
	            // The access-control flags close the list. changeAccessControl_selected is the
	            // final write, so when the method returns, defineScatteredAccess_selected is the
	            // only flag this method left true.
	            defineAccessControlList_selected = false;
	            getAccessControlListAttributes_selected = false;
	            reportAccessControlledObjects_selected = false;
	            deleteAccessControlList_selected = false;
	            changeAccessControl_selected = false;
	    }
	
	    
		// isSelected methods
	    public bool isGetScatteredAccessAttributesSelected(){
	        // Returns the stored flag as is. It never inspects getScatteredAccessAttributes_, so a
	        // null or leftover value field has no effect on the answer.
	        return getScatteredAccessAttributes_selected;
	    }
		    
	    
	      /// <summary>
	      /// Selects the scattered-access attributes response. This method follows the same three
	      /// steps as the other setters: store val, raise this flag, then lower every other flag in
	      /// the list. As with the others, a null val is accepted and marked selected, and values
	      /// held by earlier alternatives are left in their fields.
	      /// </summary>
	      public void selectGetScatteredAccessAttributes(GetScatteredAccessAttributes_Response val){
	             getScatteredAccessAttributes_ = val;
	             // Once this flag is raised, isGetScatteredAccessAttributesSelected() returns true
	             // until another select method lowers it.
	             getScatteredAccessAttributes_selected = true;
	            status_selected = false;
	            getNameList_selected = false;
	            identify_selected = false;
	            rename_selected = false;
	            read_selected = false;
	            write_selected = false;
	            getVariableAccessAttributes_selected = false;
	            defineNamedVariable_selected = false;
	            // This method's list includes defineScatteredAccess_selected and omits its own
	            // flag. The omission keeps the true written above from being overwritten. If its
	            // own flag were added to the list, the method would end with no alternative
	            // selected at all.
	            defineScatteredAccess_selected = false;
	            deleteVariableAccess_selected = false;
	            defineNamedVariableList_selected = false;
	            getNamedVariableListAttributes_selected = false;
	            deleteNamedVariableList_selected = false;
	            defineNamedType_selected = false;
	            getNamedTypeAttributes_selected = false;
	            deleteNamedType_selected = false;
	            input_selected = false;
	            output_selected = false;
	            takeControl_selected = false;
	            relinquishControl_selected = false;
	            defineSemaphore_selected = false;
	            deleteSemaphore_selected = false;
	            reportSemaphoreStatus_selected = false;
	            reportPoolSemaphoreStatus_selected = false;
	            reportSemaphoreEntryStatus_selected = false;
	            initiateDownloadSequence_selected = false;
	            downloadSegment_selected = false;
	            terminateDownloadSequence_selected = false;
	            initiateUploadSequence_selected = false;
	            uploadSegment_selected = false;
	            terminateUploadSequence_selected = false;
	            requestDomainDownload_selected = false;
	            requestDomainUpload_selected = false;
	            loadDomainContent_selected = false;
	            storeDomainContent_selected = false;
	            deleteDomain_selected = false;
	            getDomainAttributes_selected = false;
	            createProgramInvocation_selected = false;
	            deleteProgramInvocation_selected = false;
	            start_selected = false;
	            stop_selected = false;
	            resume_selected = false;
	            reset_selected = false;
	            kill_selected = false;
	            getProgramInvocationAttributes_selected = false;
	            obtainFile_selected = false;
	            defineEventCondition_selected = false;
	            deleteEventCondition_selected = false;
	            getEventConditionAttributes_selected = false;
	            reportEventConditionStatus_selected = false;
	            alterEventConditionMonitoring_selected = false;
	            triggerEvent_selected = false;
	            defineEventAction_selected = false;
	            deleteEventAction_selected = false;
	            getEventActionAttributes_selected = false;
	            reportEventActionStatus_selected = false;
	            defineEventEnrollment_selected = false;
	            deleteEventEnrollment_selected = false;
	            alterEventEnrollment_selected = false;
	            reportEventEnrollmentStatus_selected = false;
	            getEventEnrollmentAttributes_selected = false;
	            acknowledgeEventNotification_selected = false;
	            getAlarmSummary_selected = false;
	            getAlarmEnrollmentSummary_selected = false;
	            readJournal_selected = false;
	            writeJournal_selected = false;
	            initializeJournal_selected = false;
	            reportJournalStatus_selected = false;
	            createJournal_selected = false;
	            deleteJournal_selected = false;
	            getCapabilityList_selected = false;
	            fileOpen_selected = false;
	            fileRead_selected = false;
	            fileClose_selected = false;
	            fileRename_selected = false;
	            fileDelete_selected = false;
	            fileDirectory_selected = false;
	            additionalService_selected = false;
	            getDataExchangeAttributes_selected = false;
	            exchangeData_selected = false;
	            defineAccessControlList_selected = false;
	            getAccessControlListAttributes_selected = false;
	            reportAccessControlledObjects_selected = false;
	            deleteAccessControlList_selected = false;
	            changeAccessControl_selected = false;
	    }
	
	    
		// isSelected methods
	    public bool isDeleteVariableAccessSelected(){
	        // Example: call selectDeleteVariableAccess(a), then selectDefineNamedType(b). The
	        // second call writes false to deleteVariableAccess_selected, so this method returns
	        // false. deleteVariableAccess_ still holds a.
	        return deleteVariableAccess_selected;
	    }
		    
	    
	      /// <summary>
	      /// Selects the delete-variable-access response, storing val and making this the only
	      /// raised flag that this method writes. Callers that switch alternatives need no separate
	      /// reset step, because the clears below do that work inside the same call.
	      /// </summary>
	      public void selectDeleteVariableAccess(DeleteVariableAccess_Response val){
	             deleteVariableAccess_ = val;
	             // The own flag is raised before the others are lowered. Because the list that
	             // follows excludes this flag, the order cannot undo it.
	             deleteVariableAccess_selected = true;
	            status_selected = false;
	            getNameList_selected = false;
	            identify_selected = false;
	            rename_selected = false;
	            read_selected = false;
	            write_selected = false;
	            getVariableAccessAttributes_selected = false;
	            defineNamedVariable_selected = false;
	            defineScatteredAccess_selected = false;
	            // Here getScatteredAccessAttributes_selected is lowered. The only flag missing
	            // from this method's list is deleteVariableAccess_selected, which sits in that
	            // same spot in the other setters.
	            getScatteredAccessAttributes_selected = false;
	            defineNamedVariableList_selected = false;
	            getNamedVariableListAttributes_selected = false;
	            deleteNamedVariableList_selected = false;
	            defineNamedType_selected = false;
	            getNamedTypeAttributes_selected = false;
	            deleteNamedType_selected = false;
	            input_selected = false;
	            output_selected = false;
	            takeControl_selected = false;
	            relinquishControl_selected = false;
	            defineSemaphore_selected = false;
	            deleteSemaphore_selected = false;
	            reportSemaphoreStatus_selected = false;
	            reportPoolSemaphoreStatus_selected = false;
	            reportSemaphoreEntryStatus_selected = false;
	            initiateDownloadSequence_selected = false;
	            downloadSegment_selected = false;
	            terminateDownloadSequence_selected = false;
	            initiateUploadSequence_selected = false;
	            uploadSegment_selected = false;
	            terminateUploadSequence_selected = false;
	            requestDomainDownload_selected = false;
	            requestDomainUpload_selected = false;
	            loadDomainContent_selected = false;
	            storeDomainContent_selected = false;
	            deleteDomain_selected = false;
	            getDomainAttributes_selected = false;
	            createProgramInvocation_selected = false;
	            deleteProgramInvocation_selected = false;
	            start_selected = false;
	            stop_selected = false;
	            resume_selected = false;
	            reset_selected = false;
	            kill_selected = false;
	            getProgramInvocationAttributes_selected = false;
	            obtainFile_selected = false;
	            defineEventCondition_selected = false;
	            deleteEventCondition_selected = false;
	            getEventConditionAttributes_selected = false;
	            reportEventConditionStatus_selected = false;
	            alterEventConditionMonitoring_selected = false;
	            triggerEvent_selected = false;
	            defineEventAction_selected = false;
	            deleteEventAction_selected = false;
	            getEventActionAttributes_selected = false;
	            reportEventActionStatus_selected = false;
	            defineEventEnrollment_selected = false;
	            deleteEventEnrollment_selected = false;
	            alterEventEnrollment_selected = false;
	            reportEventEnrollmentStatus_selected = false;
	            getEventEnrollmentAttributes_selected = false;
	            acknowledgeEventNotification_selected = false;
	            getAlarmSummary_selected = false;
	            getAlarmEnrollmentSummary_selected = false;
	            readJournal_selected = false;
	            writeJournal_selected = false;
	            initializeJournal_selected = false;
	            reportJournalStatus_selected = false;
	            createJournal_selected = false;
	            deleteJournal_selected = false;
	            getCapabilityList_selected = false;
	            fileOpen_selected = false;
	            fileRead_selected = false;
	            fileClose_selected = false;
	            fileRename_selected = false;
	            fileDelete_selected = false;
	            fileDirectory_selected = false;
	            additionalService_selected = false;
	            getDataExchangeAttributes_selected = false;
	            exchangeData_selected = false;
	            defineAccessControlList_selected = false;
	            getAccessControlListAttributes_selected = false;
	            reportAccessControlledObjects_selected = false;
	            deleteAccessControlList_selected = false;
	            changeAccessControl_selected = false;
	    }
	
	    
		// isSelected methods
	    public bool isDefineNamedVariableListSelected(){
	        // Reads the flag raised by selectDefineNamedVariableList. Any other select method in
	        // this class lowers it again.
	        return defineNamedVariableList_selected;
	    }
		    
	    
	      /// <summary>
	      /// Makes the named-variable-list definition the active alternative. The steps are the
	      /// same: replace the value field, raise the own flag, and lower the rest. The method is
	      /// tolerant of repeated calls, since a second call just stores the new val and rewrites
	      /// the same flags.
	      /// </summary>
	      public void selectDefineNamedVariableList(DefineNamedVariableList_Response val){
	             defineNamedVariableList_ = val;
	             // This is the true write that isDefineNamedVariableListSelected reports.
	             defineNamedVariableList_selected = true;
	            status_selected = false;
	            getNameList_selected = false;
	            identify_selected = false;
	            rename_selected = false;
	            read_selected = false;
	            write_selected = false;
	            getVariableAccessAttributes_selected = false;
	            defineNamedVariable_selected = false;
	            defineScatteredAccess_selected = false;
	            getScatteredAccessAttributes_selected = false;
	            // The list moves from deleteVariableAccess directly to
	            // getNamedVariableListAttributes. That gap is where this method's own flag would
	            // otherwise sit.
	            deleteVariableAccess_selected = false;
	            getNamedVariableListAttributes_selected = false;
	            deleteNamedVariableList_selected = false;
	            defineNamedType_selected = false;
	            getNamedTypeAttributes_selected = false;
	            deleteNamedType_selected = false;
	            input_selected = false;
	            output_selected = false;
	            takeControl_selected = false;
	            relinquishControl_selected = false;
	            defineSemaphore_selected = false;
	            deleteSemaphore_selected = false;
	            reportSemaphoreStatus_selected = false;
	            reportPoolSemaphoreStatus_selected = false;
	            reportSemaphoreEntryStatus_selected = false;
	            initiateDownloadSequence_selected = false;
	            downloadSegment_selected = false;
	            terminateDownloadSequence_selected = false;
	            initiateUploadSequence_selected = false;
	            uploadSegment_selected = false;
	            terminateUploadSequence_selected = false;
	            requestDomainDownload_selected = false;
	            requestDomainUpload_selected = false;
	            loadDomainContent_selected = false;
	            storeDomainContent_selected = false;
	            deleteDomain_selected = false;
	            getDomainAttributes_selected = false;
	            createProgramInvocation_selected = false;
	            deleteProgramInvocation_selected = false;
	            start_selected = false;
	            stop_selected = false;
	            resume_selected = false;
	            reset_selected = false;
	            kill_selected = false;
	            getProgramInvocationAttributes_selected = false;
	            obtainFile_selected = false;
	            defineEventCondition_selected = false;
	            deleteEventCondition_selected = false;
	            getEventConditionAttributes_selected = false;
	            reportEventConditionStatus_selected = false;
	            alterEventConditionMonitoring_selected = false;
	            triggerEvent_selected = false;
	            defineEventAction_selected = false;
	            deleteEventAction_selected = false;
	            getEventActionAttributes_selected = false;
	            reportEventActionStatus_selected = false;
	            defineEventEnrollment_selected = false;
	            deleteEventEnrollment_selected = false;
	            alterEventEnrollment_selected = false;
	            reportEventEnrollmentStatus_selected = false;
	            getEventEnrollmentAttributes_selected = false;
	            acknowledgeEventNotification_selected = false;
	            getAlarmSummary_selected = false;
	            getAlarmEnrollmentSummary_selected = false;
	            readJournal_selected = false;
	            writeJournal_selected = false;
	            initializeJournal_selected = false;
	            reportJournalStatus_selected = false;
	            createJournal_selected = false;
	            deleteJournal_selected = false;
	            getCapabilityList_selected = false;
	            fileOpen_selected = false;
	            fileRead_selected = false;
	            fileClose_selected = false;
	            fileRename_selected = false;
	            fileDelete_selected = false;
	            fileDirectory_selected = false;
	            additionalService_selected = false;
	            getDataExchangeAttributes_selected = false;
	            exchangeData_selected = false;
	            defineAccessControlList_selected = false;
	            getAccessControlListAttributes_selected = false;
	            reportAccessControlledObjects_selected = false;
	            deleteAccessControlList_selected = false;
	            changeAccessControl_selected = false;
	    }
	
	    
		// isSelected methods
	    public bool isGetNamedVariableListAttributesSelected(){
	        // Returns only the flag for the named-variable-list attributes alternative. To know
	        // that getNamedVariableListAttributes_ is meaningful, check this flag first.
	        return getNamedVariableListAttributes_selected;
	    }
		    
	    
	      /// <summary>
	      /// Selects the named-variable-list attributes response. As in the other setters, the
	      /// value is stored without a check and all competing flags are lowered.
	      /// </summary>
	      public void selectGetNamedVariableListAttributes(GetNamedVariableListAttributes_Response val){
	             getNamedVariableListAttributes_ = val;
	             // Raised here. It stays true until another setter's list lowers it, and each
	             // setter shown includes it except this one.
	             getNamedVariableListAttributes_selected = true;
	            status_selected = false;
	            getNameList_selected = false;
	            identify_selected = false;
	            rename_selected = false;
	            read_selected = false;
	            write_selected = false;
	            getVariableAccessAttributes_selected = false;
	            defineNamedVariable_selected = false;
	            defineScatteredAccess_selected = false;
	            getScatteredAccessAttributes_selected = false;
	            deleteVariableAccess_selected = false;
	            // The neighbouring defineNamedVariableList flag is lowered here. This means a
	            // define response and an attributes response can never both report as selected
	            // after this call.
	            defineNamedVariableList_selected = false;
	            deleteNamedVariableList_selected = false;
	            defineNamedType_selected = false;
	            getNamedTypeAttributes_selected = false;
	            deleteNamedType_selected = false;
	            input_selected = false;
	            output_selected = false;
	            takeControl_selected = false;
	            relinquishControl_selected = false;
	            defineSemaphore_selected = false;
	            deleteSemaphore_selected = false;
	            reportSemaphoreStatus_selected = false;
	            reportPoolSemaphoreStatus_selected = false;
	            reportSemaphoreEntryStatus_selected = false;
	            initiateDownloadSequence_selected = false;
	            downloadSegment_selected = false;
	            terminateDownloadSequence_selected = false;
	            initiateUploadSequence_selected = false;
	            uploadSegment_selected = false;
	            terminateUploadSequence_selected = false;
	            requestDomainDownload_selected = false;
	            requestDomainUpload_selected = false;
	            loadDomainContent_selected = false;
	            storeDomainContent_selected = false;
	            deleteDomain_selected = false;
	            getDomainAttributes_selected = false;
	            createProgramInvocation_selected = false;
	            deleteProgramInvocation_selected = false;
	            start_selected = false;
	            stop_selected = false;
	            resume_selected = false;
	            reset_selected = false;
	            kill_selected = false;
	            getProgramInvocationAttributes_selected = false;
	            obtainFile_selected = false;
	            defineEventCondition_selected = false;
	            deleteEventCondition_selected = false;
	            getEventConditionAttributes_selected = false;
	            reportEventConditionStatus_selected = false;
	            alterEventConditionMonitoring_selected = false;
	            triggerEvent_selected = false;
	            defineEventAction_selected = false;
	            deleteEventAction_selected = false;
	            getEventActionAttributes_selected = false;
	            reportEventActionStatus_selected = false;
	            defineEventEnrollment_selected = false;
	            deleteEventEnrollment_selected = false;
	            alterEventEnrollment_selected = false;
	            reportEventEnrollmentStatus_selected = false;
	            getEventEnrollmentAttributes_selected = false;
	            acknowledgeEventNotification_selected = false;
	            getAlarmSummary_selected = false;
	            getAlarmEnrollmentSummary_selected = false;
	            readJournal_selected = false;
	            writeJournal_selected = false;
	            initializeJournal_selected = false;
	            reportJournalStatus_selected = false;
	            createJournal_selected = false;
	            deleteJournal_selected = false;
	            getCapabilityList_selected = false;
	            fileOpen_selected = false;
	            fileRead_selected = false;
	            fileClose_selected = false;
	            fileRename_selected = false;
	            fileDelete_selected = false;
	            fileDirectory_selected = false;
	            additionalService_selected = false;
	            getDataExchangeAttributes_selected = false;
	            exchangeData_selected = false;
	            defineAccessControlList_selected = false;
	            getAccessControlListAttributes_selected = false;
	            reportAccessControlledObjects_selected = false;
	            deleteAccessControlList_selected = false;
	            changeAccessControl_selected = false;
	    }
	
	    
		// isSelected methods
	    public bool isDeleteNamedVariableListSelected(){
	        // Returns the flag for the delete-named-variable-list alternative. It depends only on
	        // the most recent select call made on this object.
	        return deleteNamedVariableList_selected;
	    }
		    
	    
	      /// <summary>
	      /// Selects the delete-named-variable-list response. It replaces the value field, raises
	      /// the own flag and lowers each other flag, leaving the other alternatives' value fields
	      /// untouched.
	      /// </summary>
	      public void selectDeleteNamedVariableList(DeleteNamedVariableList_Response val){
	             deleteNamedVariableList_ = val;
	             // This is the own flag raised for this alternative. It is absent from the clears
	             // that follow.
	             deleteNamedVariableList_selected = true;
	            status_selected = false;
	            getNameList_selected = false;
	            identify_selected = false;
	            rename_selected = false;
	            read_selected = false;
	            write_selected = false;
	            getVariableAccessAttributes_selected = false;
	            defineNamedVariable_selected = false;
	            defineScatteredAccess_selected = false;
	            getScatteredAccessAttributes_selected = false;
	            deleteVariableAccess_selected = false;
	            defineNamedVariableList_selected = false;
	            // The named-variable-list attributes flag is cleared. The list then jumps to
	            // defineNamedType, skipping this method's own flag.
	            getNamedVariableListAttributes_selected = false;
	            defineNamedType_selected = false;
	            getNamedTypeAttributes_selected = false;
	            deleteNamedType_selected = false;
	            input_selected = false;
	            output_selected = false;
	            takeControl_selected = false;
	            relinquishControl_selected = false;
	            defineSemaphore_selected = false;
	            deleteSemaphore_selected = false;
	            reportSemaphoreStatus_selected = false;
	            reportPoolSemaphoreStatus_selected = false;
	            reportSemaphoreEntryStatus_selected = false;
	            initiateDownloadSequence_selected = false;
	            downloadSegment_selected = false;
	            terminateDownloadSequence_selected = false;
	            initiateUploadSequence_selected = false;
	            uploadSegment_selected = false;
	            terminateUploadSequence_selected = false;
	            requestDomainDownload_selected = false;
	            requestDomainUpload_selected = false;
	            loadDomainContent_selected = false;
	            storeDomainContent_selected = false;
	            deleteDomain_selected = false;
	            getDomainAttributes_selected = false;
	            createProgramInvocation_selected = false;
	            deleteProgramInvocation_selected = false;
	            start_selected = false;
	            stop_selected = false;
	            resume_selected = false;
	            reset_selected = false;
	            kill_selected = false;
	            getProgramInvocationAttributes_selected = false;
	            obtainFile_selected = false;
	            defineEventCondition_selected = false;
	            deleteEventCondition_selected = false;
	            getEventConditionAttributes_selected = false;
	            reportEventConditionStatus_selected = false;
	            alterEventConditionMonitoring_selected = false;
	            triggerEvent_selected = false;
	            defineEventAction_selected = false;
	            deleteEventAction_selected = false;
	            getEventActionAttributes_selected = false;
	            reportEventActionStatus_selected = false;
	            defineEventEnrollment_selected = false;
	            deleteEventEnrollment_selected = false;
	            alterEventEnrollment_selected = false;
	            reportEventEnrollmentStatus_selected = false;
	            getEventEnrollmentAttributes_selected = false;
	            acknowledgeEventNotification_selected = false;
	            getAlarmSummary_selected = false;
	            getAlarmEnrollmentSummary_selected = false;
	            readJournal_selected = false;
	            writeJournal_selected = false;
	            initializeJournal_selected = false;
	            reportJournalStatus_selected = false;
	            createJournal_selected = false;
	            deleteJournal_selected = false;
	            getCapabilityList_selected = false;
	            fileOpen_selected = false;
	            fileRead_selected = false;
	            fileClose_selected = false;
	            fileRename_selected = false;
	            fileDelete_selected = false;
	            fileDirectory_selected = false;
	            additionalService_selected = false;
	            getDataExchangeAttributes_selected = false;
	            exchangeData_selected = false;
	            defineAccessControlList_selected = false;
	            getAccessControlListAttributes_selected = false;
	            reportAccessControlledObjects_selected = false;
	            deleteAccessControlList_selected = false;
	            changeAccessControl_selected = false;
	    }
	
	    
		// isSelected methods
	    public bool isDefineNamedTypeSelected(){
	        // Reports whether the named-type definition is the active alternative, using only the
	        // flag.
	        return defineNamedType_selected;
	    }
		    
	    
	      /// <summary>
	      /// Selects the named-type definition response. Example: after
	      /// selectGetNamedTypeAttributes(x), calling this with y stores y in defineNamedType_ and
	      /// lowers getNamedTypeAttributes_selected. Afterwards isGetNamedTypeAttributesSelected()
	      /// returns false while getNamedTypeAttributes_ still holds x.
	      /// </summary>
	      public void selectDefineNamedType(DefineNamedType_Response val){
	             defineNamedType_ = val;
	             // This raises the flag that isDefineNamedTypeSelected returns.
	             defineNamedType_selected = true;
	            status_selected = false;
	            getNameList_selected = false;
	            identify_selected = false;
	            rename_selected = false;
	            read_selected = false;
	            write_selected = false;
	            getVariableAccessAttributes_selected = false;
	            defineNamedVariable_selected = false;
	            defineScatteredAccess_selected = false;
	            getScatteredAccessAttributes_selected = false;
	            deleteVariableAccess_selected = false;
	            defineNamedVariableList_selected = false;
	            getNamedVariableListAttributes_selected = false;
	            deleteNamedVariableList_selected = false;
	            // The sibling named-type flags, for get attributes and delete, are both lowered.
	            // Only the define flag remains raised among the named-type alternatives.
	            getNamedTypeAttributes_selected = false;
	            deleteNamedType_selected = false;
	            input_selected = false;
	            output_selected = false;
	            takeControl_selected = false;
	            relinquishControl_selected = false;
	            defineSemaphore_selected = false;
	            deleteSemaphore_selected = false;
	            reportSemaphoreStatus_selected = false;
	            reportPoolSemaphoreStatus_selected = false;
	            reportSemaphoreEntryStatus_selected = false;
	            initiateDownloadSequence_selected = false;
	            downloadSegment_selected = false;
	            terminateDownloadSequence_selected = false;
	            initiateUploadSequence_selected = false;
	            uploadSegment_selected = false;
	            terminateUploadSequence_selected = false;
	            requestDomainDownload_selected = false;
	            requestDomainUpload_selected = false;
	            loadDomainContent_selected = false;
	            storeDomainContent_selected = false;
	            deleteDomain_selected = false;
	            getDomainAttributes_selected = false;
	            createProgramInvocation_selected = false;
	            deleteProgramInvocation_selected = false;
	            start_selected = false;
	            stop_selected = false;
	            resume_selected = false;
	            reset_selected = false;
	            kill_selected = false;
	            getProgramInvocationAttributes_selected = false;
	            obtainFile_selected = false;
	            defineEventCondition_selected = false;
	            deleteEventCondition_selected = false;
	            getEventConditionAttributes_selected = false;
	            reportEventConditionStatus_selected = false;
	            alterEventConditionMonitoring_selected = false;
	            triggerEvent_selected = false;
	            defineEventAction_selected = false;
	            deleteEventAction_selected = false;
	            getEventActionAttributes_selected = false;
	            reportEventActionStatus_selected = false;
	            defineEventEnrollment_selected = false;
	            deleteEventEnrollment_selected = false;
	            alterEventEnrollment_selected = false;
	            reportEventEnrollmentStatus_selected = false;
	            getEventEnrollmentAttributes_selected = false;
	            acknowledgeEventNotification_selected = false;
	            getAlarmSummary_selected = false;
	            getAlarmEnrollmentSummary_selected = false;
	            readJournal_selected = false;
	            writeJournal_selected = false;
	            initializeJournal_selected = false;
	            reportJournalStatus_selected = false;
	            createJournal_selected = false;
	            deleteJournal_selected = false;
	            getCapabilityList_selected = false;
	            fileOpen_selected = false;
	            fileRead_selected = false;
	            fileClose_selected = false;
	            fileRename_selected = false;
	            fileDelete_selected = false;
	            fileDirectory_selected = false;
	            additionalService_selected = false;
	            getDataExchangeAttributes_selected = false;
	            exchangeData_selected = false;
	            defineAccessControlList_selected = false;
	            getAccessControlListAttributes_selected = false;
	            reportAccessControlledObjects_selected = false;
	            deleteAccessControlList_selected = false;
	            changeAccessControl_selected = false;
	    }
	
	    
		// isSelected methods
	    public bool isGetNamedTypeAttributesSelected(){
	        // Returns the flag for the named-type attributes alternative, without consulting
	        // getNamedTypeAttributes_.
	        return getNamedTypeAttributes_selected;
	    }
		    
	    
	      /// <summary>
	      /// Selects the named-type attributes response. The same store, raise and clear pattern
	      /// applies, so calling it discards the selection made by any setter in this class.
	      /// </summary>
	      public void selectGetNamedTypeAttributes(GetNamedTypeAttributes_Response val){
	             getNamedTypeAttributes_ = val;
	             // The own flag is set to true. It is the only named-type flag that stays true
	             // after this method returns.
	             getNamedTypeAttributes_selected = true;
	            status_selected = false;
	            getNameList_selected = false;
	            identify_selected = false;
	            rename_selected = false;
	            read_selected = false;
	            write_selected = false;
	            getVariableAccessAttributes_selected = false;
	            defineNamedVariable_selected = false;
	            defineScatteredAccess_selected = false;
	            getScatteredAccessAttributes_selected = false;
	            deleteVariableAccess_selected = false;
	            defineNamedVariableList_selected = false;
	            getNamedVariableListAttributes_selected = false;
	            deleteNamedVariableList_selected = false;
	            // Both other named-type flags, define and delete, are lowered on either side of
	            // the spot where this method's own flag is skipped.
	            defineNamedType_selected = false;
	            deleteNamedType_selected = false;
	            input_selected = false;
	            output_selected = false;
	            takeControl_selected = false;
	            relinquishControl_selected = false;
	            defineSemaphore_selected = false;
	            deleteSemaphore_selected = false;
	            reportSemaphoreStatus_selected = false;
	            reportPoolSemaphoreStatus_selected = false;
	            reportSemaphoreEntryStatus_selected = false;
	            initiateDownloadSequence_selected = false;
	            downloadSegment_selected = false;
	            terminateDownloadSequence_selected = false;
	            initiateUploadSequence_selected = false;
	            uploadSegment_selected = false;
	            terminateUploadSequence_selected = false;
	            requestDomainDownload_selected = false;
	            requestDomainUpload_selected = false;
	            loadDomainContent_selected = false;
	            storeDomainContent_selected = false;
	            deleteDomain_selected = false;
	            getDomainAttributes_selected = false;
	            createProgramInvocation_selected = false;
	            deleteProgramInvocation_selected = false;
	            start_selected = false;
	            stop_selected = false;
	            resume_selected = false;
	            reset_selected = false;
	            kill_selected = false;
	            getProgramInvocationAttributes_selected = false;
	            obtainFile_selected = false;
	            defineEventCondition_selected = false;
	            deleteEventCondition_selected = false;
	            getEventConditionAttributes_selected = false;
	            reportEventConditionStatus_selected = false;
	            alterEventConditionMonitoring_selected = false;
	            triggerEvent_selected = false;
	            defineEventAction_selected = false;
	            deleteEventAction_selected = false;
	            getEventActionAttributes_selected = false;
	            reportEventActionStatus_selected = false;
	            defineEventEnrollment_selected = false;
	            deleteEventEnrollment_selected = false;
	            alterEventEnrollment_selected = false;
	            reportEventEnrollmentStatus_selected = false;
	            getEventEnrollmentAttributes_selected = false;
	            acknowledgeEventNotification_selected = false;
	            getAlarmSummary_selected = false;
	            getAlarmEnrollmentSummary_selected = false;
	            readJournal_selected = false;
	            writeJournal_selected = false;
	            initializeJournal_selected = false;
	            reportJournalStatus_selected = false;
	            createJournal_selected = false;
	            deleteJournal_selected = false;
	            getCapabilityList_selected = false;
	            fileOpen_selected = false;
	            fileRead_selected = false;
	            fileClose_selected = false;
	            fileRename_selected = false;
	            fileDelete_selected = false;
	            fileDirectory_selected = false;
	            additionalService_selected = false;
	            getDataExchangeAttributes_selected = false;
	            exchangeData_selected = false;
	            defineAccessControlList_selected = false;
	            getAccessControlListAttributes_selected = false;
	            reportAccessControlledObjects_selected = false;
	            deleteAccessControlList_selected = false;
	            changeAccessControl_selected = false;
	    }
	
	    
		// isSelected methods
	    public bool isDeleteNamedTypeSelected(){
	        // Returns the flag for the delete-named-type alternative as stored.
	        return deleteNamedType_selected;
	    }
		    
	    
	      /// <summary>
	      /// Selects the delete-named-type response. There is no validation and no return value, so
	      /// the caller has no signal that another alternative was displaced; the displaced
	      /// alternative's flag is simply written false.
	      /// </summary>
	      public void selectDeleteNamedType(DeleteNamedType_Response val){
	             deleteNamedType_ = val;
	             // This raises the own flag. The clears below never touch it, so it ends true.
	             deleteNamedType_selected = true;
	            status_selected = false;
	            getNameList_selected = false;
	            identify_selected = false;
	            rename_selected = false;
	            read_selected = false;
	            write_selected = false;
	            getVariableAccessAttributes_selected = false;
	            defineNamedVariable_selected = false;
	            defineScatteredAccess_selected = false;
	            getScatteredAccessAttributes_selected = false;
	            deleteVariableAccess_selected = false;
	            defineNamedVariableList_selected = false;
	            getNamedVariableListAttributes_selected = false;
	            deleteNamedVariableList_selected = false;
	            // The define and get-attributes named-type flags are lowered next to each other.
	            // Then the list continues with input_selected, past the position of this method's
	            // own flag.
	            defineNamedType_selected = false;
	            getNamedTypeAttributes_selected = false;
	            input_selected = false;
	            output_selected = false;
	            takeControl_selected = false;
	            relinquishControl_selected = false;
	            defineSemaphore_selected = false;
	            deleteSemaphore_selected = false;
	            reportSemaphoreStatus_selected = false;
	            reportPoolSemaphoreStatus_selected = false;
	            reportSemaphoreEntryStatus_selected = false;
	            initiateDownloadSequence_selected = false;
	            downloadSegment_selected = false;
	            terminateDownloadSequence_selected = false;
	            initiateUploadSequence_selected = false;
	            uploadSegment_selected = false;
	            terminateUploadSequence_selected = false;
	            requestDomainDownload_selected = false;
	            requestDomainUpload_selected = false;
	            loadDomainContent_selected = false;
	            storeDomainContent_selected = false;
	            deleteDomain_selected = false;
	            getDomainAttributes_selected = false;
	            createProgramInvocation_selected = false;
	            deleteProgramInvocation_selected = false;
	            start_selected = false;
	            stop_selected = false;
	            resume_selected = false;
	            reset_selected = false;
	            kill_selected = false;
	            getProgramInvocationAttributes_selected = false;
	            obtainFile_selected = false;
	            defineEventCondition_selected = false;
	            deleteEventCondition_selected = false;
	            getEventConditionAttributes_selected = false;
	            reportEventConditionStatus_selected = false;
	            alterEventConditionMonitoring_selected = false;
	            triggerEvent_selected = false;
	            defineEventAction_selected = false;
	            deleteEventAction_selected = false;
	            getEventActionAttributes_selected = false;
	            reportEventActionStatus_selected = false;
	            defineEventEnrollment_selected = false;
	            deleteEventEnrollment_selected = false;
	            alterEventEnrollment_selected = false;
	            reportEventEnrollmentStatus_selected = false;
	            getEventEnrollmentAttributes_selected = false;
	            acknowledgeEventNotification_selected = false;
	            getAlarmSummary_selected = false;
	            getAlarmEnrollmentSummary_selected = false;
	            readJournal_selected = false;
	            writeJournal_selected = false;
	            initializeJournal_selected = false;
	            reportJournalStatus_selected = false;
	            createJournal_selected = false;
	            deleteJournal_selected = false;
	            getCapabilityList_selected = false;
	            fileOpen_selected = false;
	            fileRead_selected = false;
	            fileClose_selected = false;
	            fileRename_selected = false;
	            fileDelete_selected = false;
	            fileDirectory_selected = false;
	            additionalService_selected = false;
	            getDataExchangeAttributes_selected = false;
	            exchangeData_selected = false;
	            defineAccessControlList_selected = false;
	            getAccessControlListAttributes_selected = false;
	            reportAccessControlledObjects_selected = false;
	            deleteAccessControlList_selected = false;
	            // The last clear in this method. After it runs, only deleteNamedType_selected is
	            // true among the flags this method writes.
	            changeAccessControl_selected = false;
	    }
	
	    
		// isSelected methods
	
		public bool isInputSelected(){
	        // Returns input_selected directly. Each select method above writes false to this flag,
	        // so after any of them runs, this returns false until the flag is raised again.
	        return input_selected;
	    }
    }
}
