namespace fr_ixvitor_evremex_model
{
    public enum StatusType2
    {
        TODO,
        DONE
    }
}
