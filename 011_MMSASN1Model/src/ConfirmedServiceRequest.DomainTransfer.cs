/*
 * Adds to the partial ConfirmedServiceRequest class the select and query methods for the domain
 * transfer alternatives: initiating, segmenting and terminating downloads and uploads, requesting
 * domain download and upload, loading domain content, and testing for storing domain content. Each
 * select method stores its argument in that alternative's value field and sets that alternative's
 * _selected flag. It then writes false to every other flag it names, so of the flags it touches
 * only its own stays true and the request holds one alternative, like an ASN.1 CHOICE. Each
 * is...Selected method only returns its own flag. Value fields of alternatives that lose their
 * flag are left as they were, so the flag, not the value, shows which alternative is current.
 */
using org.bn;
using org.bn.attributes;
using org.bn.coders;

namespace MMS_ASN1_Model {
    public partial class ConfirmedServiceRequest : IASN1PreparedElement
    {
        /// <summary>
        /// Makes the initiate-download-sequence alternative the current one. It stores val, raises
        /// its own flag, then lowers all the other flags listed below. A null val still raises the
        /// flag, so the request reports this alternative as selected with a null value. Calling it
        /// a second time only replaces the stored value, and the flags end in the same state as
        /// after the first call.
        /// </summary>
        public void selectInitiateDownloadSequence(InitiateDownloadSequence_Request val)
        {
            // Only this alternative's value field is written. The value fields of the other
            // alternatives keep whatever an earlier select stored. Callers must therefore check a
            // flag before reading a value.
            this.initiateDownloadSequence_ = val;
            // This flag is absent from the list of false writes that follows, so it stays true. If
            // it were added to that list, the call would leave no alternative selected.
            this.initiateDownloadSequence_selected = true;
            // Every remaining line lowers a sibling flag. Each line is an independent write, so
            // their order has no effect. What matters is that the list is complete: a sibling
            // missing from it would stay true alongside this alternative, and two alternatives
            // would appear selected.
            this.status_selected = false;
            this.getNameList_selected = false;
            this.identify_selected = false;
            this.rename_selected = false;
            this.read_selected = false;
            this.write_selected = false;
            this.getVariableAccessAttributes_selected = false;
            this.defineNamedVariable_selected = false;
            this.defineScatteredAccess_selected = false;
            this.getScatteredAccessAttributes_selected = false;
            this.deleteVariableAccess_selected = false;
            this.defineNamedVariableList_selected = false;
            this.getNamedVariableListAttributes_selected = false;
            this.deleteNamedVariableList_selected = false;
            this.defineNamedType_selected = false;
            this.getNamedTypeAttributes_selected = false;
            this.deleteNamedType_selected = false;
            this.input_selected = false;
            this.output_selected = false;
            this.takeControl_selected = false;
            this.relinquishControl_selected = false;
            this.defineSemaphore_selected = false;
            this.deleteSemaphore_selected = false;
            this.reportSemaphoreStatus_selected = false;
            this.reportPoolSemaphoreStatus_selected = false;
            this.reportSemaphoreEntryStatus_selected = false;
            // Worked case: selectDownloadSegment(a) followed by selectInitiateDownloadSequence(b).
            // This line turns the segment flag false while downloadSegment_ still holds a.
            // isDownloadSegmentSelected then returns false even though the old value is still
            // present.
            this.downloadSegment_selected = false;
            this.terminateDownloadSequence_selected = false;
            this.initiateUploadSequence_selected = false;
            this.uploadSegment_selected = false;
            this.terminateUploadSequence_selected = false;
            this.requestDomainDownload_selected = false;
            this.requestDomainUpload_selected = false;
            this.loadDomainContent_selected = false;
            this.storeDomainContent_selected = false;
            this.deleteDomain_selected = false;
            this.getDomainAttributes_selected = false;
            this.createProgramInvocation_selected = false;
            this.deleteProgramInvocation_selected = false;
            this.start_selected = false;
            this.stop_selected = false;
            this.resume_selected = false;
            this.reset_selected = false;
            this.kill_selected = false;
            this.getProgramInvocationAttributes_selected = false;
            this.obtainFile_selected = false;
            this.defineEventCondition_selected = false;
            this.deleteEventCondition_selected = false;
            this.getEventConditionAttributes_selected = false;
            this.reportEventConditionStatus_selected = false;
            this.alterEventConditionMonitoring_selected = false;
            this.triggerEvent_selected = false;
            this.defineEventAction_selected = false;
            this.deleteEventAction_selected = false;
            this.getEventActionAttributes_selected = false;
            this.reportEventActionStatus_selected = false;
            this.defineEventEnrollment_selected = false;
            this.deleteEventEnrollment_selected = false;
            this.alterEventEnrollment_selected = false;
            this.reportEventEnrollmentStatus_selected = false;
            this.getEventEnrollmentAttributes_selected = false;
            this.acknowledgeEventNotification_selected = false;
            this.getAlarmSummary_selected = false;
            this.getAlarmEnrollmentSummary_selected = false;
            this.readJournal_selected = false;
            this.writeJournal_selected = false;
            this.initializeJournal_selected = false;
            this.reportJournalStatus_selected = false;
            this.createJournal_selected = false;
            this.deleteJournal_selected = false;
            this.getCapabilityList_selected = false;
            this.fileOpen_selected = false;
            this.fileRead_selected = false;
            this.fileClose_selected = false;
            this.fileRename_selected = false;
            this.fileDelete_selected = false;
            this.fileDirectory_selected = false;
            this.additionalService_selected = false;
            this.getDataExchangeAttributes_selected = false;
            this.exchangeData_selected = false;
            this.defineAccessControlList_selected = false;
            this.getAccessControlListAttributes_selected = false;
            this.reportAccessControlledObjects_selected = false;
            this.deleteAccessControlList_selected = false;
            // This is the last sibling flag lowered here. The same set of false writes appears in
            // every select method in this file, each with its own flag removed. The
            // one-alternative rule holds only while all these lists stay in step with each other.
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Reports whether the download-segment alternative is current. The flag becomes true only
        /// through selectDownloadSegment, and any other select method in this file sets it back to
        /// false. A true result is the only sign that downloadSegment_ holds the value meant to be
        /// used.
        /// </summary>
        public bool isDownloadSegmentSelected()
        {
            // A false result does not mean downloadSegment_ is empty. It may still hold a value
            // from before another alternative was selected.
            return this.downloadSegment_selected;
        }

        /// <summary>
        /// Selects the download-segment alternative. It uses the same store, raise and lower steps
        /// as the other select methods, applied to downloadSegment_ and its flag. A null argument
        /// is stored as is and the flag is still raised.
        /// </summary>
        public void selectDownloadSegment(DownloadSegment_Request val)
        {
            // Replaces any earlier segment value. Values held by other alternatives are left in
            // place.
            this.downloadSegment_ = val;
            // Raised before the siblings are lowered. The order does not matter, because this flag
            // is not among the ones written false below.
            this.downloadSegment_selected = true;
            this.status_selected = false;
            this.getNameList_selected = false;
            this.identify_selected = false;
            this.rename_selected = false;
            this.read_selected = false;
            this.write_selected = false;
            this.getVariableAccessAttributes_selected = false;
            this.defineNamedVariable_selected = false;
            this.defineScatteredAccess_selected = false;
            this.getScatteredAccessAttributes_selected = false;
            this.deleteVariableAccess_selected = false;
            this.defineNamedVariableList_selected = false;
            this.getNamedVariableListAttributes_selected = false;
            this.deleteNamedVariableList_selected = false;
            this.defineNamedType_selected = false;
            this.getNamedTypeAttributes_selected = false;
            this.deleteNamedType_selected = false;
            this.input_selected = false;
            this.output_selected = false;
            this.takeControl_selected = false;
            this.relinquishControl_selected = false;
            this.defineSemaphore_selected = false;
            this.deleteSemaphore_selected = false;
            this.reportSemaphoreStatus_selected = false;
            this.reportPoolSemaphoreStatus_selected = false;
            this.reportSemaphoreEntryStatus_selected = false;
            // Lowers the initiate-download-sequence flag. selectInitiateDownloadSequence(x)
            // followed by selectDownloadSegment(y) leaves only the segment flagged. The request
            // holds one step at a time, not both steps together.
            this.initiateDownloadSequence_selected = false;
            // Lowering the terminate-download flag here means a segment selected after a terminate
            // request replaces it, just as the reverse order does in
            // selectTerminateDownloadSequence.
            this.terminateDownloadSequence_selected = false;
            this.initiateUploadSequence_selected = false;
            this.uploadSegment_selected = false;
            this.terminateUploadSequence_selected = false;
            this.requestDomainDownload_selected = false;
            this.requestDomainUpload_selected = false;
            this.loadDomainContent_selected = false;
            this.storeDomainContent_selected = false;
            this.deleteDomain_selected = false;
            this.getDomainAttributes_selected = false;
            this.createProgramInvocation_selected = false;
            this.deleteProgramInvocation_selected = false;
            this.start_selected = false;
            this.stop_selected = false;
            this.resume_selected = false;
            this.reset_selected = false;
            this.kill_selected = false;
            this.getProgramInvocationAttributes_selected = false;
            this.obtainFile_selected = false;
            this.defineEventCondition_selected = false;
            this.deleteEventCondition_selected = false;
            this.getEventConditionAttributes_selected = false;
            this.reportEventConditionStatus_selected = false;
            this.alterEventConditionMonitoring_selected = false;
            this.triggerEvent_selected = false;
            this.defineEventAction_selected = false;
            this.deleteEventAction_selected = false;
            this.getEventActionAttributes_selected = false;
            this.reportEventActionStatus_selected = false;
            this.defineEventEnrollment_selected = false;
            this.deleteEventEnrollment_selected = false;
            this.alterEventEnrollment_selected = false;
            this.reportEventEnrollmentStatus_selected = false;
            this.getEventEnrollmentAttributes_selected = false;
            this.acknowledgeEventNotification_selected = false;
            this.getAlarmSummary_selected = false;
            this.getAlarmEnrollmentSummary_selected = false;
            this.readJournal_selected = false;
            this.writeJournal_selected = false;
            this.initializeJournal_selected = false;
            this.reportJournalStatus_selected = false;
            this.createJournal_selected = false;
            this.deleteJournal_selected = false;
            this.getCapabilityList_selected = false;
            this.fileOpen_selected = false;
            this.fileRead_selected = false;
            this.fileClose_selected = false;
            this.fileRename_selected = false;
            this.fileDelete_selected = false;
            this.fileDirectory_selected = false;
            this.additionalService_selected = false;
            this.getDataExchangeAttributes_selected = false;
            this.exchangeData_selected = false;
            this.defineAccessControlList_selected = false;
            this.getAccessControlListAttributes_selected = false;
            this.reportAccessControlledObjects_selected = false;
            this.deleteAccessControlList_selected = false;
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns the flag raised by selectTerminateDownloadSequence. It reads false once any
        /// other select in this file runs, such as selectDownloadSegment or
        /// selectRequestDomainUpload.
        /// </summary>
        public bool isTerminateDownloadSequenceSelected()
        {
            // Only the flag is read. terminateDownloadSequence_ is neither checked nor changed, so
            // its value can be stale when this returns false.
            return this.terminateDownloadSequence_selected;
        }

        /// <summary>
        /// Selects the terminate-download-sequence alternative. It stores val, raises its flag and
        /// lowers every other flag it names. After the call, isTerminateDownloadSequenceSelected
        /// returns true and the other is...Selected methods in this file return false.
        /// </summary>
        public void selectTerminateDownloadSequence(TerminateDownloadSequence_Request val)
        {
            // Overwrites only this alternative's value. A value previously given to another select
            // method remains in that method's field.
            this.terminateDownloadSequence_ = val;
            // Its own flag is not repeated in the false writes below, which is what keeps it true
            // after the method returns.
            this.terminateDownloadSequence_selected = true;
            this.status_selected = false;
            this.getNameList_selected = false;
            this.identify_selected = false;
            this.rename_selected = false;
            this.read_selected = false;
            this.write_selected = false;
            this.getVariableAccessAttributes_selected = false;
            this.defineNamedVariable_selected = false;
            this.defineScatteredAccess_selected = false;
            this.getScatteredAccessAttributes_selected = false;
            this.deleteVariableAccess_selected = false;
            this.defineNamedVariableList_selected = false;
            this.getNamedVariableListAttributes_selected = false;
            this.deleteNamedVariableList_selected = false;
            this.defineNamedType_selected = false;
            this.getNamedTypeAttributes_selected = false;
            this.deleteNamedType_selected = false;
            this.input_selected = false;
            this.output_selected = false;
            this.takeControl_selected = false;
            this.relinquishControl_selected = false;
            this.defineSemaphore_selected = false;
            this.deleteSemaphore_selected = false;
            this.reportSemaphoreStatus_selected = false;
            this.reportPoolSemaphoreStatus_selected = false;
            this.reportSemaphoreEntryStatus_selected = false;
            // The two flags for the other download steps are lowered next to each other here.
            // Trace: selectDownloadSegment(s) then selectTerminateDownloadSequence(t) gives
            // downloadSegment_selected false, terminateDownloadSequence_selected true, and
            // downloadSegment_ still holding s.
            this.initiateDownloadSequence_selected = false;
            this.downloadSegment_selected = false;
            this.initiateUploadSequence_selected = false;
            this.uploadSegment_selected = false;
            this.terminateUploadSequence_selected = false;
            this.requestDomainDownload_selected = false;
            this.requestDomainUpload_selected = false;
            this.loadDomainContent_selected = false;
            this.storeDomainContent_selected = false;
            this.deleteDomain_selected = false;
            this.getDomainAttributes_selected = false;
            this.createProgramInvocation_selected = false;
            this.deleteProgramInvocation_selected = false;
            this.start_selected = false;
            this.stop_selected = false;
            this.resume_selected = false;
            this.reset_selected = false;
            this.kill_selected = false;
            this.getProgramInvocationAttributes_selected = false;
            this.obtainFile_selected = false;
            this.defineEventCondition_selected = false;
            this.deleteEventCondition_selected = false;
            this.getEventConditionAttributes_selected = false;
            this.reportEventConditionStatus_selected = false;
            this.alterEventConditionMonitoring_selected = false;
            this.triggerEvent_selected = false;
            this.defineEventAction_selected = false;
            this.deleteEventAction_selected = false;
            this.getEventActionAttributes_selected = false;
            this.reportEventActionStatus_selected = false;
            this.defineEventEnrollment_selected = false;
            this.deleteEventEnrollment_selected = false;
            this.alterEventEnrollment_selected = false;
            this.reportEventEnrollmentStatus_selected = false;
            this.getEventEnrollmentAttributes_selected = false;
            this.acknowledgeEventNotification_selected = false;
            this.getAlarmSummary_selected = false;
            this.getAlarmEnrollmentSummary_selected = false;
            this.readJournal_selected = false;
            this.writeJournal_selected = false;
            this.initializeJournal_selected = false;
            this.reportJournalStatus_selected = false;
            this.createJournal_selected = false;
            this.deleteJournal_selected = false;
            this.getCapabilityList_selected = false;
            this.fileOpen_selected = false;
            this.fileRead_selected = false;
            this.fileClose_selected = false;
            this.fileRename_selected = false;
            this.fileDelete_selected = false;
            this.fileDirectory_selected = false;
            this.additionalService_selected = false;
            this.getDataExchangeAttributes_selected = false;
            this.exchangeData_selected = false;
            this.defineAccessControlList_selected = false;
            this.getAccessControlListAttributes_selected = false;
            this.reportAccessControlledObjects_selected = false;
            this.deleteAccessControlList_selected = false;
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns the flag that only selectInitiateUploadSequence raises. Every other select
        /// method in this file writes it false.
        /// </summary>
        public bool isInitiateUploadSequenceSelected()
        {
            return this.initiateUploadSequence_selected;
        }

        /// <summary>
        /// Selects the initiate-upload-sequence alternative, following the same pattern as the
        /// download selectors. Selecting it after any download step lowers that step's flag,
        /// because the download flags are part of the list below.
        /// </summary>
        public void selectInitiateUploadSequence(InitiateUploadSequence_Request val)
        {
            // Stores val even when it is null. The flag below is raised either way.
            this.initiateUploadSequence_ = val;
            // The flag is raised unconditionally, so the current choice is whatever select method
            // was called last.
            this.initiateUploadSequence_selected = true;
            this.status_selected = false;
            this.getNameList_selected = false;
            this.identify_selected = false;
            this.rename_selected = false;
            this.read_selected = false;
            this.write_selected = false;
            this.getVariableAccessAttributes_selected = false;
            this.defineNamedVariable_selected = false;
            this.defineScatteredAccess_selected = false;
            this.getScatteredAccessAttributes_selected = false;
            this.deleteVariableAccess_selected = false;
            this.defineNamedVariableList_selected = false;
            this.getNamedVariableListAttributes_selected = false;
            this.deleteNamedVariableList_selected = false;
            this.defineNamedType_selected = false;
            this.getNamedTypeAttributes_selected = false;
            this.deleteNamedType_selected = false;
            this.input_selected = false;
            this.output_selected = false;
            this.takeControl_selected = false;
            this.relinquishControl_selected = false;
            this.defineSemaphore_selected = false;
            this.deleteSemaphore_selected = false;
            this.reportSemaphoreStatus_selected = false;
            this.reportPoolSemaphoreStatus_selected = false;
            this.reportSemaphoreEntryStatus_selected = false;
            // The download flags are cleared as well. Download and upload alternatives are handled
            // as one group of mutually exclusive choices, not as separate groups.
            this.initiateDownloadSequence_selected = false;
            this.downloadSegment_selected = false;
            this.terminateDownloadSequence_selected = false;
            this.uploadSegment_selected = false;
            this.terminateUploadSequence_selected = false;
            this.requestDomainDownload_selected = false;
            this.requestDomainUpload_selected = false;
            this.loadDomainContent_selected = false;
            this.storeDomainContent_selected = false;
            this.deleteDomain_selected = false;
            this.getDomainAttributes_selected = false;
            this.createProgramInvocation_selected = false;
            this.deleteProgramInvocation_selected = false;
            this.start_selected = false;
            this.stop_selected = false;
            this.resume_selected = false;
            this.reset_selected = false;
            this.kill_selected = false;
            this.getProgramInvocationAttributes_selected = false;
            this.obtainFile_selected = false;
            this.defineEventCondition_selected = false;
            this.deleteEventCondition_selected = false;
            this.getEventConditionAttributes_selected = false;
            this.reportEventConditionStatus_selected = false;
            this.alterEventConditionMonitoring_selected = false;
            this.triggerEvent_selected = false;
            this.defineEventAction_selected = false;
            this.deleteEventAction_selected = false;
            this.getEventActionAttributes_selected = false;
            this.reportEventActionStatus_selected = false;
            this.defineEventEnrollment_selected = false;
            this.deleteEventEnrollment_selected = false;
            this.alterEventEnrollment_selected = false;
            this.reportEventEnrollmentStatus_selected = false;
            this.getEventEnrollmentAttributes_selected = false;
            this.acknowledgeEventNotification_selected = false;
            this.getAlarmSummary_selected = false;
            this.getAlarmEnrollmentSummary_selected = false;
            this.readJournal_selected = false;
            this.writeJournal_selected = false;
            this.initializeJournal_selected = false;
            this.reportJournalStatus_selected = false;
            this.createJournal_selected = false;
            this.deleteJournal_selected = false;
            this.getCapabilityList_selected = false;
            this.fileOpen_selected = false;
            this.fileRead_selected = false;
            this.fileClose_selected = false;
            this.fileRename_selected = false;
            this.fileDelete_selected = false;
            this.fileDirectory_selected = false;
            this.additionalService_selected = false;
            this.getDataExchangeAttributes_selected = false;
            this.exchangeData_selected = false;
            this.defineAccessControlList_selected = false;
            this.getAccessControlListAttributes_selected = false;
            this.reportAccessControlledObjects_selected = false;
            this.deleteAccessControlList_selected = false;
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Reports whether the upload-segment alternative is current. It is true only after
        /// selectUploadSegment and before any other select method in this file is called.
        /// </summary>
        public bool isUploadSegmentSelected()
        {
            // The method returns the flag without looking at uploadSegment_. A stored null value
            // can therefore sit behind a true result.
            return this.uploadSegment_selected;
        }

        /// <summary>
        /// Selects the upload-segment alternative. It stores val, raises its flag and lowers the
        /// others, so it replaces whichever download or upload step was selected before.
        /// </summary>
        public void selectUploadSegment(UploadSegment_Request val)
        {
            // This assignment replaces an earlier segment value. Other alternatives' values are
            // not touched.
            this.uploadSegment_ = val;
            // This is the only true written in the method. All the other assignments below write
            // false.
            this.uploadSegment_selected = true;
            this.status_selected = false;
            this.getNameList_selected = false;
            this.identify_selected = false;
            this.rename_selected = false;
            this.read_selected = false;
            this.write_selected = false;
            this.getVariableAccessAttributes_selected = false;
            this.defineNamedVariable_selected = false;
            this.defineScatteredAccess_selected = false;
            this.getScatteredAccessAttributes_selected = false;
            this.deleteVariableAccess_selected = false;
            this.defineNamedVariableList_selected = false;
            this.getNamedVariableListAttributes_selected = false;
            this.deleteNamedVariableList_selected = false;
            this.defineNamedType_selected = false;
            this.getNamedTypeAttributes_selected = false;
            this.deleteNamedType_selected = false;
            this.input_selected = false;
            this.output_selected = false;
            this.takeControl_selected = false;
            this.relinquishControl_selected = false;
            this.defineSemaphore_selected = false;
            this.deleteSemaphore_selected = false;
            this.reportSemaphoreStatus_selected = false;
            this.reportPoolSemaphoreStatus_selected = false;
            this.reportSemaphoreEntryStatus_selected = false;
            this.initiateDownloadSequence_selected = false;
            this.downloadSegment_selected = false;
            this.terminateDownloadSequence_selected = false;
            // Lowers the initiate-upload flag. selectInitiateUploadSequence(i) then
            // selectUploadSegment(u) leaves isInitiateUploadSequenceSelected false, while
            // initiateUploadSequence_ still holds i.
            this.initiateUploadSequence_selected = false;
            this.terminateUploadSequence_selected = false;
            this.requestDomainDownload_selected = false;
            this.requestDomainUpload_selected = false;
            this.loadDomainContent_selected = false;
            this.storeDomainContent_selected = false;
            this.deleteDomain_selected = false;
            this.getDomainAttributes_selected = false;
            this.createProgramInvocation_selected = false;
            this.deleteProgramInvocation_selected = false;
            this.start_selected = false;
            this.stop_selected = false;
            this.resume_selected = false;
            this.reset_selected = false;
            this.kill_selected = false;
            this.getProgramInvocationAttributes_selected = false;
            this.obtainFile_selected = false;
            this.defineEventCondition_selected = false;
            this.deleteEventCondition_selected = false;
            this.getEventConditionAttributes_selected = false;
            this.reportEventConditionStatus_selected = false;
            this.alterEventConditionMonitoring_selected = false;
            this.triggerEvent_selected = false;
            this.defineEventAction_selected = false;
            this.deleteEventAction_selected = false;
            this.getEventActionAttributes_selected = false;
            this.reportEventActionStatus_selected = false;
            this.defineEventEnrollment_selected = false;
            this.deleteEventEnrollment_selected = false;
            this.alterEventEnrollment_selected = false;
            this.reportEventEnrollmentStatus_selected = false;
            this.getEventEnrollmentAttributes_selected = false;
            this.acknowledgeEventNotification_selected = false;
            this.getAlarmSummary_selected = false;
            this.getAlarmEnrollmentSummary_selected = false;
            this.readJournal_selected = false;
            this.writeJournal_selected = false;
            this.initializeJournal_selected = false;
            this.reportJournalStatus_selected = false;
            this.createJournal_selected = false;
            this.deleteJournal_selected = false;
            this.getCapabilityList_selected = false;
            this.fileOpen_selected = false;
            this.fileRead_selected = false;
            this.fileClose_selected = false;
            this.fileRename_selected = false;
            this.fileDelete_selected = false;
            this.fileDirectory_selected = false;
            this.additionalService_selected = false;
            this.getDataExchangeAttributes_selected = false;
            this.exchangeData_selected = false;
            this.defineAccessControlList_selected = false;
            this.getAccessControlListAttributes_selected = false;
            this.reportAccessControlledObjects_selected = false;
            this.deleteAccessControlList_selected = false;
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns the flag raised by selectTerminateUploadSequence. It reads false after any other
        /// select method in this file.
        /// </summary>
        public bool isTerminateUploadSequenceSelected()
        {
            // The value field is not part of this test. Only the flag decides the answer.
            return this.terminateUploadSequence_selected;
        }

        /// <summary>
        /// Selects the terminate-upload-sequence alternative. After the call it is the only flagged
        /// alternative among those this method writes.
        /// </summary>
        public void selectTerminateUploadSequence(TerminateUploadSequence_Request val)
        {
            // Only this value field changes. The stored value is left exactly as given, including
            // null.
            this.terminateUploadSequence_ = val;
            // The flag is set before the siblings are cleared, but because it is not written again
            // below, the order does not change the result.
            this.terminateUploadSequence_selected = true;
            this.status_selected = false;
            this.getNameList_selected = false;
            this.identify_selected = false;
            this.rename_selected = false;
            this.read_selected = false;
            this.write_selected = false;
            this.getVariableAccessAttributes_selected = false;
            this.defineNamedVariable_selected = false;
            this.defineScatteredAccess_selected = false;
            this.getScatteredAccessAttributes_selected = false;
            this.deleteVariableAccess_selected = false;
            this.defineNamedVariableList_selected = false;
            this.getNamedVariableListAttributes_selected = false;
            this.deleteNamedVariableList_selected = false;
            this.defineNamedType_selected = false;
            this.getNamedTypeAttributes_selected = false;
            this.deleteNamedType_selected = false;
            this.input_selected = false;
            this.output_selected = false;
            this.takeControl_selected = false;
            this.relinquishControl_selected = false;
            this.defineSemaphore_selected = false;
            this.deleteSemaphore_selected = false;
            this.reportSemaphoreStatus_selected = false;
            this.reportPoolSemaphoreStatus_selected = false;
            this.reportSemaphoreEntryStatus_selected = false;
            this.initiateDownloadSequence_selected = false;
            this.downloadSegment_selected = false;
            this.terminateDownloadSequence_selected = false;
            // Both earlier upload steps are lowered here. A terminate request therefore replaces a
            // current initiate-upload or upload-segment selection, and their stored values remain
            // in their own fields.
            this.initiateUploadSequence_selected = false;
            this.uploadSegment_selected = false;
            this.requestDomainDownload_selected = false;
            this.requestDomainUpload_selected = false;
            this.loadDomainContent_selected = false;
            this.storeDomainContent_selected = false;
            this.deleteDomain_selected = false;
            this.getDomainAttributes_selected = false;
            this.createProgramInvocation_selected = false;
            this.deleteProgramInvocation_selected = false;
            this.start_selected = false;
            this.stop_selected = false;
            this.resume_selected = false;
            this.reset_selected = false;
            this.kill_selected = false;
            this.getProgramInvocationAttributes_selected = false;
            this.obtainFile_selected = false;
            this.defineEventCondition_selected = false;
            this.deleteEventCondition_selected = false;
            this.getEventConditionAttributes_selected = false;
            this.reportEventConditionStatus_selected = false;
            this.alterEventConditionMonitoring_selected = false;
            this.triggerEvent_selected = false;
            this.defineEventAction_selected = false;
            this.deleteEventAction_selected = false;
            this.getEventActionAttributes_selected = false;
            this.reportEventActionStatus_selected = false;
            this.defineEventEnrollment_selected = false;
            this.deleteEventEnrollment_selected = false;
            this.alterEventEnrollment_selected = false;
            this.reportEventEnrollmentStatus_selected = false;
            this.getEventEnrollmentAttributes_selected = false;
            this.acknowledgeEventNotification_selected = false;
            this.getAlarmSummary_selected = false;
            this.getAlarmEnrollmentSummary_selected = false;
            this.readJournal_selected = false;
            this.writeJournal_selected = false;
            this.initializeJournal_selected = false;
            this.reportJournalStatus_selected = false;
            this.createJournal_selected = false;
            this.deleteJournal_selected = false;
            this.getCapabilityList_selected = false;
            this.fileOpen_selected = false;
            this.fileRead_selected = false;
            this.fileClose_selected = false;
            this.fileRename_selected = false;
            this.fileDelete_selected = false;
            this.fileDirectory_selected = false;
            this.additionalService_selected = false;
            this.getDataExchangeAttributes_selected = false;
            this.exchangeData_selected = false;
            this.defineAccessControlList_selected = false;
            this.getAccessControlListAttributes_selected = false;
            this.reportAccessControlledObjects_selected = false;
            this.deleteAccessControlList_selected = false;
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns the request-domain-download flag. Only selectRequestDomainDownload sets it to
        /// true.
        /// </summary>
        public bool isRequestDomainDownloadSelected()
        {
            // A false result also covers the case where no select method has run yet, unless
            // something else sets the flags.
            return this.requestDomainDownload_selected;
        }

        /// <summary>
        /// Selects the request-domain-download alternative. It stores val, raises its own flag and
        /// lowers every other listed flag, including all the download and upload step flags.
        /// </summary>
        public void selectRequestDomainDownload(RequestDomainDownload_Request val)
        {
            // The value is kept as given. Null is stored without any check, and the flag below is
            // still raised.
            this.requestDomainDownload_ = val;
            // After this line and the clears that follow, isRequestDomainDownloadSelected is the
            // only query in this file that returns true.
            this.requestDomainDownload_selected = true;
            this.status_selected = false;
            this.getNameList_selected = false;
            this.identify_selected = false;
            this.rename_selected = false;
            this.read_selected = false;
            this.write_selected = false;
            this.getVariableAccessAttributes_selected = false;
            this.defineNamedVariable_selected = false;
            this.defineScatteredAccess_selected = false;
            this.getScatteredAccessAttributes_selected = false;
            this.deleteVariableAccess_selected = false;
            this.defineNamedVariableList_selected = false;
            this.getNamedVariableListAttributes_selected = false;
            this.deleteNamedVariableList_selected = false;
            this.defineNamedType_selected = false;
            this.getNamedTypeAttributes_selected = false;
            this.deleteNamedType_selected = false;
            this.input_selected = false;
            this.output_selected = false;
            this.takeControl_selected = false;
            this.relinquishControl_selected = false;
            this.defineSemaphore_selected = false;
            this.deleteSemaphore_selected = false;
            this.reportSemaphoreStatus_selected = false;
            this.reportPoolSemaphoreStatus_selected = false;
            this.reportSemaphoreEntryStatus_selected = false;
            this.initiateDownloadSequence_selected = false;
            this.downloadSegment_selected = false;
            this.terminateDownloadSequence_selected = false;
            this.initiateUploadSequence_selected = false;
            this.uploadSegment_selected = false;
            this.terminateUploadSequence_selected = false;
            // Lowers the request-domain-upload flag. selectRequestDomainUpload(p) then
            // selectRequestDomainDownload(q) leaves requestDomainUpload_ still holding p, with its
            // flag false.
            this.requestDomainUpload_selected = false;
            this.loadDomainContent_selected = false;
            this.storeDomainContent_selected = false;
            this.deleteDomain_selected = false;
            this.getDomainAttributes_selected = false;
            this.createProgramInvocation_selected = false;
            this.deleteProgramInvocation_selected = false;
            this.start_selected = false;
            this.stop_selected = false;
            this.resume_selected = false;
            this.reset_selected = false;
            this.kill_selected = false;
            this.getProgramInvocationAttributes_selected = false;
            this.obtainFile_selected = false;
            this.defineEventCondition_selected = false;
            this.deleteEventCondition_selected = false;
            this.getEventConditionAttributes_selected = false;
            this.reportEventConditionStatus_selected = false;
            this.alterEventConditionMonitoring_selected = false;
            this.triggerEvent_selected = false;
            this.defineEventAction_selected = false;
            this.deleteEventAction_selected = false;
            this.getEventActionAttributes_selected = false;
            this.reportEventActionStatus_selected = false;
            this.defineEventEnrollment_selected = false;
            this.deleteEventEnrollment_selected = false;
            this.alterEventEnrollment_selected = false;
            this.reportEventEnrollmentStatus_selected = false;
            this.getEventEnrollmentAttributes_selected = false;
            this.acknowledgeEventNotification_selected = false;
            this.getAlarmSummary_selected = false;
            this.getAlarmEnrollmentSummary_selected = false;
            this.readJournal_selected = false;
            this.writeJournal_selected = false;
            this.initializeJournal_selected = false;
            this.reportJournalStatus_selected = false;
            this.createJournal_selected = false;
            this.deleteJournal_selected = false;
            this.getCapabilityList_selected = false;
            this.fileOpen_selected = false;
            this.fileRead_selected = false;
            this.fileClose_selected = false;
            this.fileRename_selected = false;
            this.fileDelete_selected = false;
            this.fileDirectory_selected = false;
            this.additionalService_selected = false;
            this.getDataExchangeAttributes_selected = false;
            this.exchangeData_selected = false;
            this.defineAccessControlList_selected = false;
            this.getAccessControlListAttributes_selected = false;
            this.reportAccessControlledObjects_selected = false;
            this.deleteAccessControlList_selected = false;
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Reports whether the request-domain-upload alternative is current. It goes false when any
        /// other select method in this file runs.
        /// </summary>
        public bool isRequestDomainUploadSelected()
        {
            // Reads the flag only. requestDomainUpload_ can keep an old value when this returns
            // false.
            return this.requestDomainUpload_selected;
        }

        /// <summary>
        /// Selects the request-domain-upload alternative using the same store, raise and clear
        /// steps as the methods above.
        /// </summary>
        public void selectRequestDomainUpload(RequestDomainUpload_Request val)
        {
            // Writes only this alternative's value field. The other alternatives' value fields are
            // left as they were.
            this.requestDomainUpload_ = val;
            // Repeated calls keep this flag true and only change the value stored above.
            this.requestDomainUpload_selected = true;
            this.status_selected = false;
            this.getNameList_selected = false;
            this.identify_selected = false;
            this.rename_selected = false;
            this.read_selected = false;
            this.write_selected = false;
            this.getVariableAccessAttributes_selected = false;
            this.defineNamedVariable_selected = false;
            this.defineScatteredAccess_selected = false;
            this.getScatteredAccessAttributes_selected = false;
            this.deleteVariableAccess_selected = false;
            this.defineNamedVariableList_selected = false;
            this.getNamedVariableListAttributes_selected = false;
            this.deleteNamedVariableList_selected = false;
            this.defineNamedType_selected = false;
            this.getNamedTypeAttributes_selected = false;
            this.deleteNamedType_selected = false;
            this.input_selected = false;
            this.output_selected = false;
            this.takeControl_selected = false;
            this.relinquishControl_selected = false;
            this.defineSemaphore_selected = false;
            this.deleteSemaphore_selected = false;
            this.reportSemaphoreStatus_selected = false;
            this.reportPoolSemaphoreStatus_selected = false;
            this.reportSemaphoreEntryStatus_selected = false;
            this.initiateDownloadSequence_selected = false;
            this.downloadSegment_selected = false;
            this.terminateDownloadSequence_selected = false;
            this.initiateUploadSequence_selected = false;
            this.uploadSegment_selected = false;
            this.terminateUploadSequence_selected = false;
            // Lowers the request-domain-download flag, so the two domain request alternatives
            // cannot both be selected.
            this.requestDomainDownload_selected = false;
            this.loadDomainContent_selected = false;
            this.storeDomainContent_selected = false;
            this.deleteDomain_selected = false;
            this.getDomainAttributes_selected = false;
            this.createProgramInvocation_selected = false;
            this.deleteProgramInvocation_selected = false;
            this.start_selected = false;
            this.stop_selected = false;
            this.resume_selected = false;
            this.reset_selected = false;
            this.kill_selected = false;
            this.getProgramInvocationAttributes_selected = false;
            this.obtainFile_selected = false;
            this.defineEventCondition_selected = false;
            this.deleteEventCondition_selected = false;
            this.getEventConditionAttributes_selected = false;
            this.reportEventConditionStatus_selected = false;
            this.alterEventConditionMonitoring_selected = false;
            this.triggerEvent_selected = false;
            this.defineEventAction_selected = false;
            this.deleteEventAction_selected = false;
            this.getEventActionAttributes_selected = false;
            this.reportEventActionStatus_selected = false;
            this.defineEventEnrollment_selected = false;
            this.deleteEventEnrollment_selected = false;
            this.alterEventEnrollment_selected = false;
            this.reportEventEnrollmentStatus_selected = false;
            this.getEventEnrollmentAttributes_selected = false;
            this.acknowledgeEventNotification_selected = false;
            this.getAlarmSummary_selected = false;
            this.getAlarmEnrollmentSummary_selected = false;
            this.readJournal_selected = false;
            this.writeJournal_selected = false;
            this.initializeJournal_selected = false;
            this.reportJournalStatus_selected = false;
            this.createJournal_selected = false;
            this.deleteJournal_selected = false;
            this.getCapabilityList_selected = false;
            this.fileOpen_selected = false;
            this.fileRead_selected = false;
            this.fileClose_selected = false;
            this.fileRename_selected = false;
            this.fileDelete_selected = false;
            this.fileDirectory_selected = false;
            this.additionalService_selected = false;
            this.getDataExchangeAttributes_selected = false;
            this.exchangeData_selected = false;
            this.defineAccessControlList_selected = false;
            this.getAccessControlListAttributes_selected = false;
            this.reportAccessControlledObjects_selected = false;
            this.deleteAccessControlList_selected = false;
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns the load-domain-content flag. It is true only after selectLoadDomainContent has
        /// run and no other select method in this file has run since.
        /// </summary>
        public bool isLoadDomainContentSelected()
        {
            // The method does not check loadDomainContent_. A true result with a null value is
            // possible if null was passed to the selector.
            return this.loadDomainContent_selected;
        }

        /// <summary>
        /// Selects the load-domain-content alternative. It stores val, raises its flag and lowers
        /// every other flag it lists.
        /// </summary>
        public void selectLoadDomainContent(LoadDomainContent_Request val)
        {
            // Any earlier load value is overwritten. The values of other alternatives stay as they
            // were.
            this.loadDomainContent_ = val;
            // This flag does not appear among the false writes below, so it remains the one true
            // flag after the method returns.
            this.loadDomainContent_selected = true;
            this.status_selected = false;
            this.getNameList_selected = false;
            this.identify_selected = false;
            this.rename_selected = false;
            this.read_selected = false;
            this.write_selected = false;
            this.getVariableAccessAttributes_selected = false;
            this.defineNamedVariable_selected = false;
            this.defineScatteredAccess_selected = false;
            this.getScatteredAccessAttributes_selected = false;
            this.deleteVariableAccess_selected = false;
            this.defineNamedVariableList_selected = false;
            this.getNamedVariableListAttributes_selected = false;
            this.deleteNamedVariableList_selected = false;
            this.defineNamedType_selected = false;
            this.getNamedTypeAttributes_selected = false;
            this.deleteNamedType_selected = false;
            this.input_selected = false;
            this.output_selected = false;
            this.takeControl_selected = false;
            this.relinquishControl_selected = false;
            this.defineSemaphore_selected = false;
            this.deleteSemaphore_selected = false;
            this.reportSemaphoreStatus_selected = false;
            this.reportPoolSemaphoreStatus_selected = false;
            this.reportSemaphoreEntryStatus_selected = false;
            this.initiateDownloadSequence_selected = false;
            this.downloadSegment_selected = false;
            this.terminateDownloadSequence_selected = false;
            this.initiateUploadSequence_selected = false;
            this.uploadSegment_selected = false;
            this.terminateUploadSequence_selected = false;
            this.requestDomainDownload_selected = false;
            this.requestDomainUpload_selected = false;
            // Lowers the store-domain-content flag. After selectLoadDomainContent,
            // isStoreDomainContentSelected returns false.
            this.storeDomainContent_selected = false;
            this.deleteDomain_selected = false;
            this.getDomainAttributes_selected = false;
            this.createProgramInvocation_selected = false;
            this.deleteProgramInvocation_selected = false;
            this.start_selected = false;
            this.stop_selected = false;
            this.resume_selected = false;
            this.reset_selected = false;
            this.kill_selected = false;
            this.getProgramInvocationAttributes_selected = false;
            this.obtainFile_selected = false;
            this.defineEventCondition_selected = false;
            this.deleteEventCondition_selected = false;
            this.getEventConditionAttributes_selected = false;
            this.reportEventConditionStatus_selected = false;
            this.alterEventConditionMonitoring_selected = false;
            this.triggerEvent_selected = false;
            this.defineEventAction_selected = false;
            this.deleteEventAction_selected = false;
            this.getEventActionAttributes_selected = false;
            this.reportEventActionStatus_selected = false;
            this.defineEventEnrollment_selected = false;
            this.deleteEventEnrollment_selected = false;
            this.alterEventEnrollment_selected = false;
            this.reportEventEnrollmentStatus_selected = false;
            this.getEventEnrollmentAttributes_selected = false;
            this.acknowledgeEventNotification_selected = false;
            this.getAlarmSummary_selected = false;
            this.getAlarmEnrollmentSummary_selected = false;
            this.readJournal_selected = false;
            this.writeJournal_selected = false;
            this.initializeJournal_selected = false;
            this.reportJournalStatus_selected = false;
            this.createJournal_selected = false;
            this.deleteJournal_selected = false;
            this.getCapabilityList_selected = false;
            this.fileOpen_selected = false;
            this.fileRead_selected = false;
            this.fileClose_selected = false;
            this.fileRename_selected = false;
            this.fileDelete_selected = false;
            this.fileDirectory_selected = false;
            this.additionalService_selected = false;
            this.getDataExchangeAttributes_selected = false;
            this.exchangeData_selected = false;
            this.defineAccessControlList_selected = false;
            this.getAccessControlListAttributes_selected = false;
            this.reportAccessControlledObjects_selected = false;
            this.deleteAccessControlList_selected = false;
            this.changeAccessControl_selected = false;
        }

        /// <summary>
        /// Returns the store-domain-content flag. Every select method in this file lowers it, so
        /// after any of them this method returns false.
        /// </summary>
        public bool isStoreDomainContentSelected()
        {
            // Only the flag is read. storeDomainContent_ is not consulted and may hold a value
            // left from an earlier selection.
            return this.storeDomainContent_selected;
        }
    }
}
